using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the device type is missing from the settings or does not match the connected device.
    /// </summary>
    public class DeviceNotOrWrongDeviceTypeException : Exception
    {
        public DeviceNotOrWrongDeviceTypeException() : base("No device type is set, or it does not match the connected device.")
        {
        }
    }
}
