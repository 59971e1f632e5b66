namespace Application.Core.Models
{
    /// <summary>
    /// Text paired with the color to show it in, given as a hex string.
    /// </summary>
    public class ColoredText
    {
        public string Text { get; set; }
        public string ColorHexString { get; set; }        
    }
}
