using Application.Core.Domain.Inputs;
using Application.Core.Domain.WirelessDevices;

namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// Wireless input carrying every panel input setting plus its radio device.
    /// </summary>
    public interface IWirelessInput : ICpxInput
    {
        WirelessDevice WirelessDevice { get; set; }
        bool SignalAlarmWithLED { get; set; }
        bool VeryFrequentAlarms { get; set; }
        int ExternalWiredDetector { get; set; }
    }
}
