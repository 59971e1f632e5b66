using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the device refuses to restore its defaults because that is locked.
    /// </summary>
    public class DefaultsRestoralLockException : Exception
    {
        public DefaultsRestoralLockException() : base("Restoring the defaults is locked on the device.")
        {
        }
    }
}
