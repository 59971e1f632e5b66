namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Identification a connected device reports before its configuration is read.
    /// </summary>
    public class DeviceBasicInfo
    {
        public DeviceType Type { get; set; }
        public string SerialNumber { get; set; }
        public string HardwareVersion { get; set; }
        public string FirmwareVersion { get; set; }
        public int FifoVersion { get; set; }
    }
}
