using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the device overwrote the event history sectors while they were read.
    /// </summary>
    public class HistoryOverridenException : Exception
    {
        public HistoryOverridenException() : base("The event history was overwritten while it was being read.")
        {
        }
    }
}
