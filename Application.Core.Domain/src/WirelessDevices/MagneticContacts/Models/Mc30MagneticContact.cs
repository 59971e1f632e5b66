using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;

namespace Application.Core.Domain.WirelessDevices.MagneticContacts.Models
{
    /// <summary>
    /// MC-30 wireless magnetic contact with a wired input of its own for an external detector.
    /// </summary>
    public class Mc30MagneticContact : WirelessDevice, IDetectorWithLED, IDetectorWithExternalWired
    {
        public override string Name => "Magnetic contact";
        public override string NameShortcut => "MC-30";
        public override RadioType RadioType => RadioType.F433;
        public override string IconResourceName => "MagneticContact";
        public override DeviceType[] AvailableDevices => new[] { DeviceType.CPX200NB, DeviceType.CPX230NWB, DeviceType.CPX300W };

        public bool SignalAlarmWithLED { get; set; }
        public int ExternalWiredDetector { get; set; } = -1;
    }
}
