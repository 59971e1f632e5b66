/*
 * A wireless zone of a control panel: the wired-zone settings plus its radio device and the
 * detector options. Clone also clones the radio device.
 */
using Application.Core.Domain.WirelessDevices;

namespace Application.Core.Domain.Inputs
{
    public class WirelessInput : CpxWiredInput, IWirelessInput
    {
        public WirelessDevice WirelessDevice { get; set; }
        public bool SignalAlarmWithLED { get; set; }
        public bool VeryFrequentAlarms { get; set; }
        /// <summary>
        /// Id of the zone the detector's external wired input reports on; -1 when it is off.
        /// </summary>
        public int ExternalWiredDetector { get; set; } = -1;

        public override object Clone()
        {
            var clone = (WirelessInput)base.Clone();
            clone.WirelessDevice = WirelessDevice?.Clone() as WirelessDevice;
            return clone;
        }

        /// <summary>
        /// The same zone with the same radio device and detector options; the zone settings kept
        /// in the configuration are compared there.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is WirelessInput input
                && input.Id == Id
                && Equals(input.WirelessDevice, WirelessDevice)
                && input.SignalAlarmWithLED == SignalAlarmWithLED
                && input.VeryFrequentAlarms == VeryFrequentAlarms
                && input.ExternalWiredDetector == ExternalWiredDetector;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
