namespace Application.Core.Models
{
    /// <summary>
    /// The application version the update server offers: its id (sent back to download it) and
    /// its number, e.g. "2.1.0".
    /// </summary>
    public class VersionBaseInfo
    {
        public long Id { get; set; }
        public string Number { get; set; }
    }
}
