using System.Windows.Media;

namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// A snackbar message: its text and the icon shown beside it.
	/// </summary>
	public class TextWithIcon
	{
		public string Text { get; set; }

		public string IconName { get; set; }

		public Brush IconForeground { get; set; }
	}
}
