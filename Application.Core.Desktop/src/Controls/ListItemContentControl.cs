using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Application.Core.Desktop.Controls
{
    /// <summary>
    /// List row content with an image area and a coloured label. Size, padding, image name and
    /// colour are settings for its template.
    /// </summary>
    public class ListItemContentControl : ContentControl
    {
        #region Constants

        /// <summary>
        /// Defaults are a 44 x 44 image with no padding and the NoneImage name.
        /// </summary>
        private static readonly Thickness ImagePaddingDefault = new Thickness(0);

	    private const double ImageHeightDefault = 44.0;

	    private const double ImageWidthDefault = 44.0;

		private const string ImageNameDefault = "NoneImage";

		#endregion

		#region Dependency Properties

		public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(ListItemContentControl), new PropertyMetadata(ImageHeightDefault));

        public static readonly DependencyProperty ImageWidthProperty =
	        DependencyProperty.Register("ImageWidth", typeof(double), typeof(ListItemContentControl), new PropertyMetadata(ImageWidthDefault));

        public static readonly DependencyProperty ImagePaddingProperty =
	        DependencyProperty.Register("ImagePadding", typeof(Thickness), typeof(ListItemContentControl), new PropertyMetadata(ImagePaddingDefault));

        public static readonly DependencyProperty ImageNameProperty =
	        DependencyProperty.Register("ImageName", typeof(string), typeof(ListItemContentControl), new PropertyMetadata(ImageNameDefault));

        /// <summary>
        /// Transparent by default, so no label colour shows unless one is set.
        /// </summary>
        public static readonly DependencyProperty LabelColorProperty =
            DependencyProperty.Register("LabelColor", typeof(Brush), typeof(ListItemContentControl), new PropertyMetadata(Brushes.Transparent));

        #endregion

        #region Public Properties

        public double ImageHeight { get => (double)GetValue(ImageHeightProperty); set => SetValue(ImageHeightProperty, value); }

		public double ImageWidth { get => (double)GetValue(ImageWidthProperty); set => SetValue(ImageWidthProperty, value); }

		public Thickness ImagePadding { get => (Thickness)GetValue(ImagePaddingProperty); set => SetValue(ImagePaddingProperty, value); }

		public string ImageName { get => (string)GetValue(ImageNameProperty); set => SetValue(ImageNameProperty, value); }

        public Brush LabelColor { get => (Brush)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }

		#endregion

		public ListItemContentControl()
        {
	        // Snaps layout to whole device pixels so the image and its edges stay sharp.
	        UseLayoutRounding = true;
	        
	        // Neither focusable nor a tab stop, so keyboard navigation passes over the row itself.
	        Focusable = false;
	        KeyboardNavigation.SetIsTabStop(this, false);
		}
	}
}
