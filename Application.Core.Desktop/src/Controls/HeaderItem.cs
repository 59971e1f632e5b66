using System.Windows;
using System.Windows.Controls;

namespace Application.Core.Desktop.Controls
{
    /// <summary>
    /// ItemsControl with a Header string that has no default and is null until set.
    /// </summary>
    public class HeaderItem : ItemsControl
    {
		#region Dependency Properties

		public static readonly DependencyProperty HeaderProperty =
			DependencyProperty.Register("Header", typeof(string), typeof(HeaderItem));

		#endregion

		#region Public Properties

		public string Header { get => (string)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }

		#endregion
	}
}
