/*
 * Door or window contact kind of SmartDevice with an input line; the constructor sets Class, which
 * is what JSON writes so this type is read back.
 */
using Application.Core.Domain.Inputs;
using Newtonsoft.Json;

namespace Application.Core.Domain.SmartDevices
{
    /// <summary>
    /// Smart door or window contact.
    /// </summary>
    public class SmartDeviceDoorWindow : SmartDevice, ISmartDeviceBasic, ISmartDeviceAlarm, ISmartDeviceInput
    {
        /// <summary>
        /// The states are left out of SmartDevice.Equals, so a changed reading keeps copies equal.
        /// </summary>
        public int BasicState { get; set; }
        public int AlarmState { get; set; }
        /// <summary>
        /// Starts at -1 for a new device.
        /// </summary>
        public int LineIn { get; set; } = -1;

        public SmartDeviceDoorWindow()
        {
            Class = SmartDeviceClass.DoorWindow;
        }

        [JsonIgnore]
        public override string IconResourceName => "SmartDoorWindow";
    }
}
