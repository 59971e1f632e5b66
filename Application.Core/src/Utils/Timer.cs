using System;

namespace Application.Core.Utils
{
    /// <summary>
    /// Holds the moment the application started, set once at start-up.
    /// </summary>
    public static class Timer
    {
        public static DateTime Time { get; private set; }

        public static void SetTime(DateTime time)
        {
            Time = time;
        }
    }
}
