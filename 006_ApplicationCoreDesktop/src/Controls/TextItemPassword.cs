namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// A text field for a password: its template holds a PasswordBox and a TextBox that shows the
	/// password in plain text.
	/// </summary>
	public class TextItemPassword : TextItem
	{
	}
}
