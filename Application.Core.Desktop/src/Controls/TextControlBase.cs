using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// Base for labelled fields with Value, Text and Info strings, all null by default.
	/// </summary>
	public class TextControlBase : Control
	{
		#region Dependency Properties
		
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(string), typeof(TextControlBase));

		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(TextControlBase));

		public static readonly DependencyProperty InfoProperty =
			DependencyProperty.Register("Info", typeof(string), typeof(TextControlBase));

		#endregion

		#region Public Properties

		public string Value { get => (string)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

		public string Info { get => (string)GetValue(InfoProperty); set => SetValue(InfoProperty, value); }

		#endregion

		#region Protected Methods

		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);

			// Acts only when focus lands on the control itself. Focus is then moved to the next
			// element so tabbing reaches the editor inside. Focus on template parts bubbles here
			// with a different OriginalSource and is left alone.
			if (e.OriginalSource == this)
			{
				var request = new TraversalRequest(FocusNavigationDirection.Next);

				MoveFocus(request);
			}
		}

		#endregion
	}
}
