using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the device cannot be reached or the port fails during a transfer.
    /// </summary>
    public class ConnectionException : Exception
    {
        public ConnectionException() : base("The connection to the device failed.")
        {
        }
    }
}
