using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

// ReSharper disable once CheckNamespace
namespace Application.Core.Desktop.Behaviors
{
	/// <summary>
	/// Focusing a box with the mouse puts the caret at the end of the text. Focusing it from the
	/// keyboard, for example with Tab, selects all the text.
	/// </summary>
	internal class PutCursorAtEndTextBoxBehavior : Behavior<UIElement>
	{
		private TextBox _textBox;
		private PasswordBox _passBox;

		protected override void OnAttached()
		{
			base.OnAttached();
			_textBox = AssociatedObject as TextBox;
			_passBox = AssociatedObject as PasswordBox;
			if (_textBox != null)
			{
				_textBox.GotFocus += TextBoxGotFocus;
			}

			if (_passBox != null)
			{
				_passBox.GotFocus += PassBoxGotFocus;
			}
		}

		protected override void OnDetaching()
		{
			if (_textBox != null)
			{
				_textBox.GotFocus -= TextBoxGotFocus;
			}

			if (_passBox != null)
			{
				_passBox.GotFocus -= PassBoxGotFocus;
			}

			base.OnDetaching();
		}

		private void TextBoxGotFocus(object sender, RoutedEventArgs routedEventArgs)
		{
			if (_textBox.IsMouseOver)
			{
				_textBox.CaretIndex = _textBox.Text.Length;
			}
			else
			{
				_textBox.SelectAll();
			}
		}

		private void PassBoxGotFocus(object sender, RoutedEventArgs routedEventArgs)
		{
			if (_passBox.IsMouseOver)
			{
				// place cursor at the end - it is not possible without reflection
				SetSelection(_passBox, _passBox.Password.Length, 0);
			}
			else
			{
				_passBox.SelectAll();
			}
		}

		/// <summary>
		/// PasswordBox has no public way to set a selection, so its non-public Select(start,
		/// length) instance method is called through reflection. A length of 0 places the caret at
		/// start.
		/// </summary>
		private void SetSelection(PasswordBox passwordBox, int start, int length)
		{
			passwordBox.GetType()
					.GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(passwordBox, new object[] { start, length });
		}
	}
}
