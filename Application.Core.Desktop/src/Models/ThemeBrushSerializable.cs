namespace Application.Core.Desktop.Models
{
	/// <summary>
	/// A theme colour as written to a theme file: its name and its colour as text (#AARRGGBB).
	/// </summary>
	public class ThemeBrushSerializable
	{
		public string Name { get; set; }

		public string Color { get; set; }
	}
}
