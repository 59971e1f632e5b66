using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when a wireless device cannot be detected; the message is shown to the user.
    /// </summary>
    public class WirelessDeviceDetectionException : Exception
    {
        public WirelessDeviceDetectionException(string message) : base(message)
        {
        }
    }
}
