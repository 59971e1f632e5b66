using System.ComponentModel;

namespace Application.Core.Domain.WirelessDevices
{
    /// <summary>
    /// Role of a wireless device in the panel, which decides the pool its number comes from.
    /// </summary>
    public enum WirelessDeviceType
    {
        [Description("Detector")]
        Detector = 0,
        [Description("Pir30i")]
        Pir30i,
        [Description("Keypad")]
        Keypad,
        [Description("RemoteControl")]
        RemoteControl,
        [Description("MGD")]
        MGD,
        [Description("OutputModule")]
        OutputModule,
        [Description("InputModule")]
        InputModule,
        [Description("LocalExpansionModule")]
        LocalExpansionModule,
        [Description("TelephoneStsModule")]
        TelephoneStsModule,
        [Description("SmartTag")]
        SmartTag,
        [Description("RFControlModule")]
        RFControlModule,
    }
}
