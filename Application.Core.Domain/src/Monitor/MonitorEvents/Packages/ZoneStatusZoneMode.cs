using System.ComponentModel;

namespace Application.Core.Domain.Monitor.MonitorEvents.Packages
{
    /// <summary>
    /// Numbered implicitly from NC = 0. This matches InputMode only up to EOL_NO (3), since DEOL_NC
    /// is 4 here but 6 there.
    /// </summary>
    public enum ZoneStatusZoneMode
    {
        [Description("NC")]
        NC,
        [Description("NO")]
        NO,
        [Description("EOL_NC")]
        EOL_NC,
        [Description("EOL_NO")]
        EOL_NO,
        [Description("DEOL_NC")]
        DEOL_NC,
        [Description("DEOL_NO")]
        DEOL_NO,
        /// <summary>
        /// TEOL_A and TEOL_B share the description TEOL.
        /// </summary>
        [Description("TEOL")]
        TEOL_A,
        [Description("TEOL")]
        TEOL_B,
        [Description("Wireless")]
        Wireless,
        [Description("Unused2")]
        Unused
    }
}
