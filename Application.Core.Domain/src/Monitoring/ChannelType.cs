using System.ComponentModel;

namespace Application.Core.Domain.Monitoring
{
    /// <summary>
    /// Implicit 0–3 from Sms, so reordering changes the numbers.
    /// </summary>
    public enum ChannelType
    {
        [Description("SMS")]
        Sms,
        [Description("CellularNetwork")]
        CellularNetwork,
        [Description("Wifi")]
        Wifi,
        [Description("Ethernet")]
        Ethernet
    }
} // namespace Application.Core.Domain.Monitoring
