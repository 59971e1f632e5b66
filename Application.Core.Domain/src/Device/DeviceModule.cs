using System.ComponentModel;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Numbers are explicit, and Description gives the display name, e.g. GSM_MODEM shows as Modem.
    /// </summary>
    public enum DeviceModule
    {
        [Description("Modem")]
        GSM_MODEM = 0,
        [Description("Wifi")]
        WIFI_MODEM = 1,
        [Description("Ethernet")]
        ETH_PHY = 2,
        [Description("RF433")]
        RADIO_433 = 3,
        [Description("RF868")]
        RADIO_868 = 4,
        [Description("SmartHome")]
        SMART_HOME = 5,
        [Description("LTE")]
        LTE = 6,
    }
} // namespace Application.Core.Domain.Device
