using System.ComponentModel;

namespace Application.Core.Domain.WirelessDevices
{
    /// <summary>
    /// Radio a wireless device uses. RadioFrequency868 needs the RF868 module and
    /// LowerThanEnergy (low-energy radio) the LTE module in the panel.
    /// </summary>
    public enum RadioType
    {
        [Description("Old")]
        Old = 0,
        [Description("F433")]
        F433 = 1,
        [Description("RadioFrequency868")]
        RadioFrequency868 = 2,
        [Description("LowerThanEnergy")]
        LowerThanEnergy = 3,
    }
}
