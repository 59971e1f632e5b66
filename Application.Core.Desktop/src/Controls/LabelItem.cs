using System.Windows;
using System.Windows.Controls;

namespace Application.Core.Desktop.Controls
{
    /// <summary>
    /// Label carrying three extra strings (Header, Text and Info) for its template. They are
    /// separate from Content and are null until set.
    /// </summary>
    public class LabelItem : Label
	{
		#region Dependency Properties

		public static readonly DependencyProperty HeaderProperty =
			DependencyProperty.Register("Header", typeof(string), typeof(LabelItem));

	    public static readonly DependencyProperty TextProperty =
		    DependencyProperty.Register("Text", typeof(string), typeof(LabelItem));

		public static readonly DependencyProperty InfoProperty =
			DependencyProperty.Register("Info", typeof(string), typeof(LabelItem));

		#endregion

		#region Public Properties

		public string Header { get => (string)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
		
		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		
		public string Info { get => (string)GetValue(InfoProperty); set => SetValue(InfoProperty, value); }

		#endregion
	}
}
