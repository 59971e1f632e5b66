namespace Application.Core.Models
{
    /// <summary>
    /// Content for a snack bar: the message text, plus an icon name and its foreground.
    /// </summary>
    public class SnackBarMessageModel
    {
        public string Message { get; set; }
        public string IconName { get; set; }
        public string IconForeground { get; set; }
    }
}
