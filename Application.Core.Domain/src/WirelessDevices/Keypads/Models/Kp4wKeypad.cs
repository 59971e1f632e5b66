/*
 * Fixes the KP-4W keypad's names, radio and accepted panel types; the keypad role and icon are
 * inherited from Keypad.
 */
using Application.Core.Domain.Device;

namespace Application.Core.Domain.WirelessDevices.Keypads.Models
{
    /// <summary>
    /// KP-4W wireless keypad (868 MHz), able to serve several partitions.
    /// </summary>
    public class Kp4wKeypad : Keypad
    {
        public override string Name => "Keypad";
        public override string NameShortcut => "KP-4W";
        public override RadioType RadioType => RadioType.RadioFrequency868;
        public override bool SupportMultiPartitions => true;
        /// <summary>
        /// Unlike KP-3W, CPX200NB is not listed, so that panel type does not accept this model.
        /// </summary>
        public override DeviceType[] AvailableDevices => new[] { DeviceType.CPX230NWB, DeviceType.CPX300W };
    }
}
