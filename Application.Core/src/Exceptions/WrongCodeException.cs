using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the device rejects the access code. SerialNumber names the device that refused,
    /// so the next prompt can ask for that device's code.
    /// </summary>
    public class WrongCodeException : Exception
    {
        public uint SerialNumber { get; set; }

        public WrongCodeException() : base("The device rejected the code.")
        {
        }
    }
}
