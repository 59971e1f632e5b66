/*
 * Turns a message text into a new snack bar model whose icon name and icon colour mark it as a
 * failure, a success or a warning.
 */
using Application.Core.Models;

namespace Application.Core.Factories
{
    /// <summary>
    /// Snack bar contents for the three kinds of message: failure, success and warning.
    /// </summary>
    public static class SnackBarMessageFactory
    {
        /// <summary>
        /// An extension on string, so callers can write text.AlertMessage(); the text is stored as
        /// given, including null.
        /// </summary>
        public static SnackBarMessageModel AlertMessage(this string message)
        {
            return new SnackBarMessageModel
            {
                Message = message,
                IconName = "AlertCircleOutline",
                IconForeground = "#E53935"
            };
        }

        public static SnackBarMessageModel CorrectMessage(this string message)
        {
            return new SnackBarMessageModel
            {
                Message = message,
                IconName = "CheckCircleOutline",
                IconForeground = "#43A047"
            };
        }

        /// <summary>
        /// Unlike the other two, this is not an extension method, so it is called as
        /// SnackBarMessageFactory.WarringMessage(text).
        /// </summary>
        public static SnackBarMessageModel WarringMessage(string message)
        {
            return new SnackBarMessageModel
            {
                Message = message,
                IconName = "AlertOutline",
                IconForeground = "#FB8C00"
            };
        }
    }
}
