using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the device has locked code entry for a while after too many wrong codes.
    /// SerialNumber names the device that refused.
    /// </summary>
    public class DeviceTemporarilyBlockedException : Exception
    {
        public uint SerialNumber { get; set; }

        public DeviceTemporarilyBlockedException() : base("The device is temporarily blocked.")
        {
        }
    }
}
