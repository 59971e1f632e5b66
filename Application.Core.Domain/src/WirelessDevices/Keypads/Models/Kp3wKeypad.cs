/*
 * Fixes the KP-3W keypad's names, radio and accepted panel types; the keypad role and icon are
 * inherited from Keypad.
 */
using Application.Core.Domain.Device;

namespace Application.Core.Domain.WirelessDevices.Keypads.Models
{
    /// <summary>
    /// KP-3W wireless keypad (433 MHz), serving one partition.
    /// </summary>
    public class Kp3wKeypad : Keypad
    {
        public override string Name => "Keypad";
        public override string NameShortcut => "KP-3W";
        public override RadioType RadioType => RadioType.F433;
        public override bool SupportMultiPartitions => false;
        /// <summary>
        /// Each read builds a new array, so any edits stay with that caller.
        /// </summary>
        public override DeviceType[] AvailableDevices => new[] { DeviceType.CPX200NB, DeviceType.CPX230NWB, DeviceType.CPX300W };
    }
}
