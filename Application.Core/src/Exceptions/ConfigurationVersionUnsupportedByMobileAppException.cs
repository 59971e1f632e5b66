using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the configuration read from the device is newer than the mobile application understands.
    /// </summary>
    public class ConfigurationVersionUnsupportedByMobileAppException : Exception
    {
        public ConfigurationVersionUnsupportedByMobileAppException() : base("The configuration version is not supported by the mobile application.")
        {
        }
    }
}
