namespace Application.Core.Models
{
    /// <summary>
    /// A file sent along with an issue report: the raw bytes and the name to send them under.
    /// </summary>
    public class Attachment
    {
        public byte[] Data { get; set; }
        public string FileName { get; set; }
    }
}
