using System;
using System.Globalization;
using System.Linq;
using Application.Core.Utils;

namespace Application.Core.Services
{
    /// <summary>
    /// Firmware (and hardware) versions. A device reports a version as a 32-bit number, shown in
    /// hexadecimal: its bytes are major, minor and build from the third byte down, so 0x00030107
    /// is version 3.1.7. A firmware image starts with its version number (4 bytes, low byte
    /// first).
    /// </summary>
    public class FirmwareService : IFirmwareService
    {
        private const int VersionLength = 4;

        /// <summary>
        /// The version as the device reports it: 8 hexadecimal digits.
        /// </summary>
        public string GetFirmware(uint version)
        {
            return version.ToHexString();
        }

        /// <summary>
        /// The readable (dotted) form of a hexadecimal version; text that is not one is returned
        /// as it is.
        /// </summary>
        public string ParseVersionNumber(string version)
        {
            if (!TryParseHex(version, out var value))
            {
                return version;
            }

            return ToString(value);
        }

        /// <summary>
        /// The version of a firmware image, in hexadecimal like GetFirmware.
        /// </summary>
        public string GetFirmwareVersion(byte[] firmwareData)
        {
            if (firmwareData == null || firmwareData.Length < VersionLength)
            {
                throw new ArgumentException("The firmware image is too short.", nameof(firmwareData));
            }

            return GetFirmware(BitConverter.ToUInt32(firmwareData, 0));
        }

        /// <summary>
        /// True when the firmware (hexadecimal) is older than the minimum (dotted, e.g. "3.1.7").
        /// Without a minimum every firmware is compatible.
        /// </summary>
        public bool NotCompatible(string firmwareVersion, string minimumFirmwareVersion)
        {
            if (string.IsNullOrEmpty(minimumFirmwareVersion))
            {
                return false;
            }

            if (!TryParseHex(firmwareVersion, out var value))
            {
                return true;
            }

            return ToVersion(value) < Version.Parse(minimumFirmwareVersion);
        }

        public string ToString(uint version)
        {
            return ToVersion(version).ToString(3);
        }

        private static Version ToVersion(uint version)
        {
            return new Version((int)((version >> 16) & 0xFF), (int)((version >> 8) & 0xFF), (int)(version & 0xFF));
        }

        private static bool TryParseHex(string text, out uint value)
        {
            value = 0;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            var digits = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? text.Substring(2) : text;
            return digits.Length <= 8 && digits.All(Uri.IsHexDigit)
                   && uint.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
        }
    }
}
