using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the device uses an access code format that the mobile application cannot handle.
    /// </summary>
    public class AccessCodeUnsupportedByMobileAppException : Exception
    {
        public AccessCodeUnsupportedByMobileAppException() : base("The device uses an access code that the mobile application does not support.")
        {
        }
    }
}
