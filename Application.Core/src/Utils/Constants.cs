using System.Globalization;

namespace Application.Core.Utils
{
    /// <summary>
    /// Shared settings used across the tool.
    /// </summary>
    public static class Constants
    {
        public static readonly System.Uri ValnotecPageUri = new System.Uri("https://www.vendor.example/");
        public static readonly string ValnotecPage = "www.vendor.example";
        public static readonly int ConnectTimeout = 60000;
        public static readonly int LogEventsLimit = 50000;
        public static readonly string TechnicalSupportNumber = "+48 00 000 00 00";
        /// <summary>
        /// Numbers formatted or parsed with this provider use a dot as the decimal separator
        /// whatever the current culture is.
        /// </summary>
        public static readonly NumberFormatInfo FormatProviderWithDot = new NumberFormatInfo {
            NumberDecimalSeparator = "."
        };
        public static readonly int AddToTEOLInput = 8;
        public static readonly string FirmwareCompatibility_CPX300W = "3.1.7";
    }
}
