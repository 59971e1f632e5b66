namespace VALNOTEC.Config.Two.Core.Models.ZonesAndDevices
{
    /// <summary>
    /// Outcome of checking a wireless device before it is added: whether the panel supports its
    /// type, whether a device with the same serial number is already there, and the message shown
    /// when it cannot be added.
    /// </summary>
    public class ValidateDeviceTypeResult
    {
        public bool DeviceIsSupported { get; set; }

        public bool DeviceAlreadyExists { get; set; }

        public string ErrorMessage { get; set; }
    }
}
