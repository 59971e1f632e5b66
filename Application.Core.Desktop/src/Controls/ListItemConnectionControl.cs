using System.Windows;
using System.Windows.Controls;

namespace Application.Core.Desktop.Controls
{
    /// <summary>
    /// IsChecked is plain state, false by default, and nothing here changes it on click.
    /// </summary>
    public class ListItemConnectionControl : ContentControl
    {
		#region Dependency Properties

		public static readonly DependencyProperty IsCheckedProperty =
			DependencyProperty.Register("IsChecked", typeof(bool), typeof(ListItemConnectionControl), new PropertyMetadata(false));
	    #endregion

	    #region Public Properties

		public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

		#endregion

		public ListItemConnectionControl()
		{
			// Kept out of keyboard focus.
			Focusable = false;
		}
	}
}
