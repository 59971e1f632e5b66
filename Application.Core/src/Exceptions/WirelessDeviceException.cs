using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the device answers a wireless device request with an error. ErrorCode is the
    /// error character the device sent (e.g. 'H'); the message is shown to the user.
    /// </summary>
    public class WirelessDeviceException : Exception
    {
        public char ErrorCode { get; }

        public WirelessDeviceException(char errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
