namespace VALNOTEC.Config.Two.Desktop.Models
{
    /// <summary>
    /// Kinds of window the tool can show.
    /// </summary>
    public enum WindowType
    {
        Main,
        History,
        Firmware,
        Monitor
    }
}
