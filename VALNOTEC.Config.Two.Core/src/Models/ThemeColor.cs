using System.ComponentModel;

namespace VALNOTEC.Config.Two.Core.Models
{
    public enum ThemeColor
    {
        /// <summary>
        /// Description texts repeat member names; renaming a member leaves its text unchanged.
        /// </summary>
        [Description("Light")] Light,
        [Description("Dark")] Dark,
        [Description("Contrast")] Contrast,
        [Description("Custom")] Custom
    }
}
