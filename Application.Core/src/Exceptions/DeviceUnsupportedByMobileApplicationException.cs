using System;
using Application.Core.Domain.Device;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the mobile application cannot handle the connected device. DeviceType tells the
    /// user which product needs a newer application.
    /// </summary>
    public class DeviceUnsupportedByMobileApplicationException : Exception
    {
        public DeviceType DeviceType { get; }

        public DeviceUnsupportedByMobileApplicationException(DeviceType deviceType) : base($"The device {deviceType} is not supported by the mobile application.")
        {
            DeviceType = deviceType;
        }
    }
}
