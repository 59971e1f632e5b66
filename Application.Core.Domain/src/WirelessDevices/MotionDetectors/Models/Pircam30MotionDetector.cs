/*
 * Describes the PIRCAM-30 model with its names, RadioFrequency868 radio, icon and the single panel
 * type that accepts it, plus a per-device LED setting.
 */
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;

namespace Application.Core.Domain.WirelessDevices.MotionDetectors.Models
{
    /// <summary>
    /// PIRCAM-30 wireless motion detector with a camera, sending photos through the panel.
    /// </summary>
    public class Pircam30MotionDetector : WirelessDevice, IDetectorWithLED
    {
        public override string Name => "Motion detector with camera";
        public override string NameShortcut => "PIRCAM-30";
        /// <summary>
        /// Replaces the base Detector role with Pir30i, which is the role that decides the pool its
        /// panel number comes from.
        /// </summary>
        public override WirelessDeviceType Type => WirelessDeviceType.Pir30i;
        public override RadioType RadioType => RadioType.RadioFrequency868;
        public override string IconResourceName => "MotionDetectorCamera";
        public override DeviceType[] AvailableDevices => new[] { DeviceType.CPX300W };

        public bool SignalAlarmWithLED { get; set; }
    }
}
