/*
 * Describes the STAG-30 tag model with its names, F433 radio, icon, accepted panel types and the
 * SmartTag role.
 */
using Application.Core.Domain.Device;

namespace Application.Core.Domain.WirelessDevices.SmartTags.Models
{
    /// <summary>
    /// STAG-30 proximity tag.
    /// </summary>
    public class Stag30SmartTag : WirelessDevice
    {
        public override string Name => "Smart tag";
        public override string NameShortcut => "STAG-30";
        public override WirelessDeviceType Type => WirelessDeviceType.SmartTag;
        public override RadioType RadioType => RadioType.F433;
        public override string IconResourceName => "SmartTag";
        /// <summary>
        /// CPX200NB is not listed, so that panel type does not accept this tag.
        /// </summary>
        public override DeviceType[] AvailableDevices => new[] { DeviceType.CPX230NWB, DeviceType.CPX300W };
    }
}
