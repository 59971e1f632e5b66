using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the CRC of received data does not match its content.
    /// </summary>
    public class WrongCrcException : Exception
    {
        public WrongCrcException() : base("The CRC of the received data is wrong.")
        {
        }
    }
}
