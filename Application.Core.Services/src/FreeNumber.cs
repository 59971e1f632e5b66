using System;

namespace Application.Core.Services
{
    /// <summary>
    /// The lowest free number of one of the open device's zero-based pools (lines, partitions,
    /// users, outputs, remote controllers, smart tags).
    /// </summary>
    internal static class FreeNumber
    {
        /// <summary>
        /// The lowest number below count that isFree accepts; MissingFieldException when none
        /// is.
        /// </summary>
        public static int GetFirst(int count, Func<int, bool> isFree)
        {
            for (var i = 0; i < count; i++)
            {
                if (isFree(i))
                {
                    return i;
                }
            }

            throw new MissingFieldException();
        }
    }
}
