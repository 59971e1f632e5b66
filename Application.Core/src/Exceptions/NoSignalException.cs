using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the device gives no answer at all.
    /// </summary>
    public class NoSignalException : Exception
    {
        public NoSignalException() : base("The device does not answer.")
        {
        }
    }
}
