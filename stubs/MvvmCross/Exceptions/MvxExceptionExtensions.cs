// Stand-in for the MvvmCross library: exception helpers.
using System;

namespace MvvmCross.Exceptions
{
    public static class MvxExceptionExtensions
    {
        /// <summary>
        /// The exception's type, message and stack trace with those of its inner exceptions.
        /// </summary>
        public static string ToLongString(this Exception exception)
        {
            return exception.ToString();
        }
    }
}
