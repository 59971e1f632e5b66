using System;
using Application.Core.Domain.Device;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the application has no support for the given device type.
    /// </summary>
    public class NotSupportedDeviceException : Exception
    {
        public DeviceType DeviceType { get; }

        public NotSupportedDeviceException(DeviceType deviceType) : base($"The device {deviceType} is not supported.")
        {
            DeviceType = deviceType;
        }
    }
}
