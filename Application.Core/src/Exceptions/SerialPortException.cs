using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the serial port cannot be opened; the message is the port's.
    /// </summary>
    public class SerialPortException : Exception
    {
        public SerialPortException(string message) : base(message)
        {
        }
    }
}
