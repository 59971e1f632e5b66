/*
 * Switched wall plug kind of SmartDevice with an output line and power limits; the constructor's
 * Class is what JSON uses to read it back as this type.
 */
using Application.Core.Domain.Outputs;
using Newtonsoft.Json;

namespace Application.Core.Domain.SmartDevices
{
    /// <summary>
    /// Smart wall plug switch with power metering.
    /// </summary>
    public class SmartDeviceWallplug : SmartDevice, ISmartDeviceBasic, ISmartDeviceOutput
    {
        /// <summary>
        /// Not compared by SmartDevice.Equals, unlike the inherited identification fields.
        /// </summary>
        public int BasicState { get; set; }
        public int PowerLevelMin { get; set; }
        public int PowerLevelMax { get; set; }
        /// <summary>
        /// Starts at -1 for a new device.
        /// </summary>
        public int LineOut { get; set; } = -1;

        public SmartDeviceWallplug()
        {
            Class = SmartDeviceClass.Wallplug;
        }

        [JsonIgnore]
        public override string IconResourceName => "SmartWallplug";
    }
}
