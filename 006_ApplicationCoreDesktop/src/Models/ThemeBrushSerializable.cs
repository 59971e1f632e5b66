namespace Application.Core.Desktop.Models
{
    /// <summary>
    /// A theme colour as the theme editor writes it to and reads it from an XML file.
    /// </summary>
    public class ThemeBrushSerializable
    {
        public string Name { get; set; }

        public string Color { get; set; }
    }
}
