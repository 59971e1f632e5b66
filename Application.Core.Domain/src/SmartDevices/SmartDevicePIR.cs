/*
 * Motion sensor kind of SmartDevice with an input line; setting Class in the constructor lets JSON
 * read it back as this type.
 */
using Application.Core.Domain.Inputs;
using Newtonsoft.Json;

namespace Application.Core.Domain.SmartDevices
{
    /// <summary>
    /// Smart motion sensor.
    /// </summary>
    public class SmartDevicePIR : SmartDevice, ISmartDeviceBasic, ISmartDeviceAlarm, ISmartDeviceInput
    {
        /// <summary>
        /// Not compared by SmartDevice.Equals, nor is AlarmState.
        /// </summary>
        public int BasicState { get; set; }
        public int AlarmState { get; set; }
        /// <summary>
        /// Starts at -1 for a new device.
        /// </summary>
        public int LineIn { get; set; } = -1;

        public SmartDevicePIR()
        {
            Class = SmartDeviceClass.Pir;
        }

        [JsonIgnore]
        public override string IconResourceName => "SmartPir";
    }
}
