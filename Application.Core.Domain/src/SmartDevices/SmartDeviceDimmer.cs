using Application.Core.Domain.Outputs;
using Newtonsoft.Json;

namespace Application.Core.Domain.SmartDevices
{
    /// <summary>
    /// Smart light dimmer; DimmerLevel is the level in percent and DimmerTime the dimming time.
    /// </summary>
    public class SmartDeviceDimmer : SmartDevice, ISmartDeviceBasic, ISmartDeviceOutput
    {
        public int BasicState { get; set; }
        public int DimmerLevel { get; set; }
        public int DimmerTime { get; set; }
        /// <summary>
        /// Whether the dimmer takes a change time; kept with the device as it was paired.
        /// </summary>
        public bool IsDimmerTimeAvailable { get; set; }
        public int LineOut { get; set; } = -1;

        public SmartDeviceDimmer()
        {
            Class = SmartDeviceClass.Dimmer;
        }

        [JsonIgnore]
        public override string IconResourceName => "SmartDimmer";
    }
}
