/*
 * Holds the element counts that each model sets in its constructor through an object initializer.
 * Every count is a plain int that starts at 0, and CpxDeviceBase reads WiredOutputs to convert
 * between wireless output ids and numbers.
 */
namespace Application.Core.Domain.Device
{
    /// <summary>
    /// How many of each element a model has. A count left at 0 means the model has none.
    /// </summary>
    public class DeviceCounts
    {
        /// <summary>
        /// In CPX300W, Zones = 16 wired + 48 wireless = 64, and the other models keep the same sum.
        /// </summary>
        public int Zones { get; set; }
        public int Partitions { get; set; }
        public int WiredInputs { get; set; }
        /// <summary>
        /// Wireless output number = id + WiredOutputs + 1, so with 2 wired outputs id 0 becomes
        /// number 3.
        /// </summary>
        public int WiredOutputs { get; set; }
        public int WirelessInputs { get; set; }
        public int WirelessOutputs { get; set; }
        public int WirelessInputsDetectorsPircam { get; set; }
        public int WirelessKeypads { get; set; }
        public int WiredKeypads { get; set; }
        public int ExternalInputs { get; set; }
        public int WiredOutputPhoneNumbers { get; set; }
        public int Users { get; set; }
        public int RemoteControllers { get; set; }
        public int SmartTags { get; set; }
        public int SmartDevices { get; set; }
        public int SmartHomeSectors { get; set; }
        public int SmartHomeAvailableSectors { get; set; }
        public int SmartHomeTriggersPerModel { get; set; }
        public int SmartHomeActionsPerModel { get; set; }
        public int SmsForwards { get; set; }
        public int SmsMessagesTotal { get; set; }
        public int SmsCustomMessageLength { get; set; }
        public int SmsStatusMessagesTotal { get; set; }
        public int SmsNotifications { get; set; }
        public int AuthorizedSmsPhoneNumbers { get; set; }
    }
}
