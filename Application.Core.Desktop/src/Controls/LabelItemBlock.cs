using System.Windows;
using System.Windows.Controls;

namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// TextBlock has no template, so Header shows only where a style or binding reads it.
	/// </summary>
	public class LabelItemBlock : TextBlock
	{
	    #region Dependency Properties

		public static readonly DependencyProperty HeaderProperty =
			DependencyProperty.Register("Header", typeof(string), typeof(LabelItemBlock));

	    #endregion

	    #region Public Properties

		public string Header { get => (string)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
	    
		#endregion
	}
}
