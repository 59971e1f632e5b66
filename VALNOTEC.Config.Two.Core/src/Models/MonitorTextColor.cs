namespace VALNOTEC.Config.Two.Core.Models
{
    /// <summary>
    /// Values are implicit from zero, so the default value is Red, not Unknown.
    /// </summary>
    public enum MonitorTextColor
    {
        Red,
        Green,
        Orange,
        OrangeRed,
        Gray,
        Blue,
        Yellow,
        Black,
        White,
        Unknown
    }
}
