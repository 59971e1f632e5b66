using System;
using Application.Core.Domain.Device;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the connected device is of another type than the configuration was made for.
    /// CorrectType is the configuration's type and WrongType the connected device's.
    /// </summary>
    public class WrongDeviceTypeException : Exception
    {
        public DeviceType CorrectType { get; set; }
        public DeviceType WrongType { get; set; }

        public WrongDeviceTypeException() : base("The connected device is of another type.")
        {
        }
    }
}
