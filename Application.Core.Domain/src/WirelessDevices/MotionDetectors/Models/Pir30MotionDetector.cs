/*
 * Describes the PIR-30 motion detector model with its names, F433 radio, icon and accepted panel
 * types, plus two settings kept per device.
 */
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;

namespace Application.Core.Domain.WirelessDevices.MotionDetectors.Models
{
    /// <summary>
    /// PIR-30 wireless motion detector, with LED signalling and frequent-alarm mode.
    /// </summary>
    public class Pir30MotionDetector : WirelessDevice, IDetectorWithLED, IDetectorWithFrequentAlarms
    {
        public override string Name => "Motion detector";
        public override string NameShortcut => "PIR-30";
        public override RadioType RadioType => RadioType.F433;
        /// <summary>
        /// Type is not overridden, so this model keeps the base Detector role.
        /// </summary>
        public override string IconResourceName => "MotionDetector";
        public override DeviceType[] AvailableDevices => new[] { DeviceType.CPX200NB, DeviceType.CPX230NWB, DeviceType.CPX300W };

        /// <summary>
        /// Both settings are plain per-device flags and stay false until set.
        /// </summary>
        public bool SignalAlarmWithLED { get; set; }
        public bool VeryFrequentAlarms { get; set; }
    }
}
