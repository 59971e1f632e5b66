using System.Windows;
using System.Windows.Controls;

namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// A text field for a password: its template holds a PasswordBox (PART_PasswordBox) and a TextBox
	/// that shows the password in plain text. A PasswordBox can't be bound, so it is given Value
	/// here; PasswordValidateRestoreBehavior writes what is typed in it back to the row.
	/// </summary>
	public class TextItemPassword : TextItem
	{
		private PasswordBox _passwordBox;

		static TextItemPassword()
		{
			ValueProperty.OverrideMetadata(typeof(TextItemPassword), new PropertyMetadata((d, e) => ((TextItemPassword)d).ShowValue()));
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_passwordBox = GetTemplateChild("PART_PasswordBox") as PasswordBox;
			ShowValue();
		}

		private void ShowValue()
		{
			// Only a different value is written, since writing puts the caret at the end.
			if (_passwordBox != null && _passwordBox.Password != (Value ?? string.Empty))
			{
				_passwordBox.Password = Value ?? string.Empty;
			}
		}
	}
}
