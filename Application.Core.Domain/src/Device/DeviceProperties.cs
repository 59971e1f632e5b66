namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Fixed description of a model: supported features, hardware rule, asset names and the
    /// models whose configurations it can import.
    /// </summary>
    public class DeviceProperties
    {
        public DeviceSupportedProperties Support { get; set; } = new DeviceSupportedProperties();
        public DeviceHardware Hardware { get; set; } = new DeviceHardware();
        public DeviceParameters Parameters { get; set; } = new DeviceParameters();
        public string LogoImageName { get; set; }
        /// <summary>
        /// Asset name of the blank configuration JSON of the model.
        /// </summary>
        public string BlankFileName { get; set; }
        /// <summary>
        /// Asset name of the events XML of the model family.
        /// </summary>
        public string EventsFileName { get; set; }
        /// <summary>
        /// Firmware version text below which the user is advised to update; null or empty when
        /// the model has none.
        /// </summary>
        public string MinimumRecommendedFirmwareVersion { get; set; }
        public DeviceType[] CanImportFrom { get; set; } = new DeviceType[0];
    }
}
