using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the firmware to be sent does not fit the device.
    /// </summary>
    public class FirmwareIncompatibleException : Exception
    {
        public FirmwareIncompatibleException() : base("The firmware is not compatible with the device.")
        {
        }
    }
}
