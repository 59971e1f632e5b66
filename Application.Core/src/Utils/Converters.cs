using Application.Core.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Application.Core.Utils
{
    public static class Converters
    {
        /// <summary>
        /// obj must be something Marshal can lay out, such as a struct. The result is its unmanaged
        /// layout, copied through a temporary native buffer.
        /// </summary>
        public static byte[] ToBytes(this object obj)
        {
            int size = Marshal.SizeOf(obj);
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(obj, ptr, false);
            byte[] bytes = new byte[size];
            Marshal.Copy(ptr, bytes, 0, size);
            Marshal.FreeHGlobal(ptr);

            return bytes;
        }

        public static byte[] ToBytes(this string input)
        {
            return Encoding.UTF8.GetBytes(input);
        }

        public static string ToUTF8String(this byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }

            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Reads decimal text such as "255". Invalid or out-of-range text gives 0.
        /// </summary>
        public static byte UTF8ToByte(this string input)
        {
            byte byteValue;
            byte.TryParse(input, out byteValue);
            return byteValue;
        }

        /// <summary>
        /// Pads only single digits: 7 gives "07", while 100 stays "100".
        /// </summary>
        public static string ToStringWithZeros(this byte value)
        {
            return string.Format("{0}{1}", value < 10 ? "0" : string.Empty, value);
        }

        /// <summary>
        /// Unlike UTF8ToByte, invalid text throws instead of giving 0.
        /// </summary>
        public static byte AsciiStringToByte(this string value)
        {
            return Convert.ToByte(value);
        }

        /// <summary>
        /// Takes two characters per byte, so the length must be even. An odd length throws on the
        /// last Substring.
        /// </summary>
        public static byte[] HexToBytes(this string hexString)
        {
            return Enumerable.Range(0, hexString.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(hexString.Substring(x, 2), 16)).ToArray();
        }

        /// <summary>
        /// A "0x" prefix is not accepted by HexNumber. Failure returns 0, so 0 cannot be told apart
        /// from bad input.
        /// </summary>
        public static uint HexToUInt(this string value)
        {
            uint result;
            if (!uint.TryParse(value, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out result))
            {
                return 0;
            }

            return result;
        }

        public static ushort HexToUShort(this string value)
        {
            ushort result;
            if (!ushort.TryParse(value, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out result))
            {
                return 0;
            }

            return result;
        }

        public static byte HexToByte(this string value)
        {
            byte result;
            if (!byte.TryParse(value, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out result))
            {
                return 0;
            }

            return result;
        }

        /// <summary>
        /// With omit0x the first two characters are skipped: "0x1A2B" gives { 0x1A, 0x2B }.
        /// </summary>
        public static byte[] HexToByteArray(this string value, bool omit0x = false)
        {
            int startIndex = omit0x ? 1 : 0;
            int count = value.Length / 2;
            var result = new byte[count - startIndex];

            for (int index = startIndex, i = 0; index < count; index++, i++)
            {
                result[i] = HexToByte(value.Substring((index * 2), 2));
            }

            return result;
        }

        public static string ToHexString(this byte value)
        {
            return value.ToString("X2");
        }

        public static string ToHexString(this ushort value)
        {
            return value.ToString("X4");
        }

        public static string ToHexString(this long value)
        {
            return value.ToString("X16");
        }

        public static string ToHexString(this uint value, int padDigits = 8)
        {
            return value.ToString("X" + (padDigits > 0 ? padDigits.ToString() : string.Empty));
        }

        /// <summary>
        /// Negative values come out in two's complement: -1 gives "FFFFFFFF". A padDigits of zero
        /// or less means no padding.
        /// </summary>
        public static string ToHexString(this int value, int padDigits = 8)
        {
            return value.ToString("X" + (padDigits > 0 ? padDigits.ToString() : string.Empty));
        }

        /// <summary>
        /// A null or empty array, or a range that runs past the end, gives an empty string. A
        /// negative arrayPart means the array length.
        /// </summary>
        public static string ToHexString(this byte[] data, int startIndex = 0, int arrayPart = -1)
        {
            string hexValues = string.Empty;

            if (arrayPart < 0 && data != null)
            {
                arrayPart = data.Length;
            }

            if (data != null && data.Length > 0 && (startIndex + arrayPart) <= data.Length)
            {
                for (var index = startIndex; index < (startIndex + arrayPart); index++)
                {
                    hexValues += data[index].ToHexString();
                }
            }

            return hexValues;
        }

        /// <summary>
        /// The first element is bit 0: { true, false, true } gives 5. Elements after the eighth
        /// shift past the byte and are dropped.
        /// </summary>
        public static byte ToByte(this ICollection<bool> values)
        {
            byte result = 0;
            int mask = 0x01;
            foreach (var value in values)
            {
                result += (byte)(value ? mask : 0x00);
                mask <<= 1;
            }

            return result;
        }

        public static uint ToUInt(this string str)
        {
            uint localResultValue;
            if (!uint.TryParse(str, out localResultValue))
            {
                return 0;
            }

            return localResultValue;
        }

        /// <summary>
        /// Division goes through double and the cast truncates toward zero: 1999 ms gives 1 s.
        /// </summary>
        public static long MilisecondsToSeconds(this long miliseconds)
        {
            return (long)(miliseconds / 1000.0);
        }

        public static uint MilisecondsToSeconds(this uint miliseconds)
        {
            return (uint)(miliseconds / 1000.0);
        }

        /// <summary>
        /// One unit here is 10 ms, so there are 100 per second, 6000 per minute and 360000 per
        /// hour. For example, 90000 units give 15 minutes.
        /// </summary>
        public static long TenMilisecondsToSeconds(this long miliseconds)
        {
            return (long)(miliseconds / 100.0);
        }

        public static double TenMilisecondsToSeconds(this uint miliseconds)
        {
            return miliseconds / 100.0;
        }

        public static long TenMilisecondsToMinutes(this long value)
        {
            return (long)(value / (60.0 * 100.0));
        }

        public static double TenMilisecondsToMinutes(this uint value)
        {
            return value / (60.0 * 100.0);
        }

        public static uint TenMilisecondsToMinutes(this double value)
        {
            return (uint)(value / (60.0 * 100.0));
        }

        public static long TenMilisecondsToHours(this long value)
        {
            return (long)(value / (60.0 * 60.0 * 100.0));
        }

        public static double TenMilisecondsToHours(this uint value)
        {
            return value / (60.0 * 60.0 * 100.0);
        }

        public static uint TenMilisecondsToHours(this double value)
        {
            return (uint)(value / (60.0 * 60.0 * 100.0));
        }

        public static long SecondsToMiliseconds(this long miliseconds)
        {
            return (long)(miliseconds * 1000.0);
        }

        public static long SecondsToTenMiliseconds(this long seconds)
        {
            return (long)(seconds * 100.0);
        }

        public static uint SecondsToTenMiliseconds(this uint seconds)
        {
            return (uint)(seconds * 100.0);
        }

        public static long SecondsToTenMiliseconds(this double seconds)
        {
            return (long)(seconds * 100.0);
        }

        public static uint TenMilisecondsToMiliseconds(this uint tenMiliseconds)
        {
            return (uint)(tenMiliseconds * 10.0);
        }

        public static long TenMilisecondsToMiliseconds(this long tenMiliseconds)
        {
            return (long)(tenMiliseconds * 10.0);
        }

        public static uint MilisecondsToTenMiliseconds(this uint miliseconds)
        {
            return (uint)(miliseconds / 10.0);
        }

        public static long MilisecondsToTenMiliseconds(this long miliseconds)
        {
            return (long)(miliseconds / 10.0);
        }

        public static long MilisecondsToTenMiliseconds(this double miliseconds)
        {
            return (long)(miliseconds / 10.0);
        }

        public static long MinutesToTenMiliseconds(this long value)
        {
            return (long)(value * 60.0 * 100.0);
        }

        public static uint MinutesToTenMiliseconds(this uint value)
        {
            return (uint)(value * 60.0 * 100.0);
        }

        public static long MinutesToTenMiliseconds(this double value)
        {
            return (long)(value * 60.0 * 100.0);
        }

        public static long HoursToTenMiliseconds(this long value)
        {
            return (long)(value * 60.0 * 60.0 * 100.0);
        }

        public static uint HoursToTenMiliseconds(this uint value)
        {
            return (uint)(value * 60.0 * 60.0 * 100.0);
        }

        public static long HoursToTenMiliseconds(this double value)
        {
            return (long)(value * 60.0 * 60.0 * 100.0);
        }

        public static int GetFirstOccurance(this byte[] byteArray, byte byteToFind)
        {
            return Array.IndexOf(byteArray, byteToFind);
        }

        /// <summary>
        /// Each group of eight values moves the high nibble, and the remainder moves the low nibble
        /// from A: 0 gives "A1", 7 gives "A8", 9 gives "B2".
        /// </summary>
        public static string ToA1A8Standard(this short value)
        {
            const int hexConstant = 0xA1;
            int reminder = value % 8;
            int groupIndex = value / 8;

            return ((short)(hexConstant + (groupIndex << 4) + reminder)).ToString("X2");
        }

        public static string ToA1A8Standard(this byte value)
        {
            return ToA1A8Standard((short)value);
        }

        /// <summary>
        /// Mirrors the bit order: 0x01 gives 0x80 and 0x03 gives 0xC0.
        /// </summary>
        public static byte Reverse(this byte value)
        {
            return (byte)((value & 0x0001) << 7 |
                    (value & 0x0002) << 5 |
                    (value & 0x0004) << 3 |
                    (value & 0x0008) << 1 |
                    (value & 0x0010) >> 1 |
                    (value & 0x0020) >> 3 |
                    (value & 0x0040) >> 5 |
                    (value & 0x0080) >> 7);
        }

        public static byte[] ReverseEveryByte(this byte[] values)
        {
            var result = new byte[values.Length];

            for (int index = 0; index < values.Length; ++index)
            {
                result[index] = Reverse(values[index]);
            }

            return result;
        }

        /// <summary>
        /// Copies the raw UTF-16 code units in machine byte order, two bytes per char, not UTF-8.
        /// </summary>
        public static byte[] GetBytes(this string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        public static string GetString(this byte[] bytes)
        {
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Keys are upper limits in minutes, kept in ascending order by SortedList. The first key
        /// above the span picks the text, so 45 minutes gives "45 minutes" and 70 minutes gives "1
        /// hour". The Double.MaxValue entry ensures First always finds a match.
        /// </summary>
        private static readonly SortedList<double, Func<TimeSpan, string>> RelativeDateOffsets =
            new SortedList<double, Func<TimeSpan, string>>
            {
                { 0.85, (x) => string.Format("{0:F0} {1}", x.TotalSeconds, Resource.UnitSecond) },
                { 1.5, (x) => "1 " + Resource.UnitMinute },

                { 50, (x) => string.Format("{0:F0} {1}", x.TotalMinutes, Resource.UnitMinute) },
                { 90, (x) => "1 " + Resource.UnitHours },

                { 22 * 60, (x) => string.Format("{0:F0} {1}", x.TotalHours, Resource.UnitHours) },
                { 36 * 60, (x) => "1 " + Resource.UnitDay },

                { 30 * 24 * 60, (x) => string.Format("{0:F0} {1}", x.TotalDays, Resource.UnitDays) },
                { 48 * 24 * 60, (x) => "1 " + Resource.UnitMonth },

                { 330 * 24 * 60, (x) => string.Format("{0:F0} {1}", x.TotalDays / 30, Resource.UnitMonths) },
                { 600 * 24 * 60, (x) => "1 " + Resource.UnitYear },

                { Double.MaxValue, (x) => string.Format("{0:F0} {1}", x.TotalDays / 365, Resource.UnitYears) }
            };

        public static string ToRelativeDate(this DateTime input)
        {
            return input.ToRelativeDate(DateTime.Now);
        }

        public static string ToRelativeDate(this DateTime input, DateTime baseTime)
        {
            // A positive span means input lies before baseTime. Zero or negative spans are
            // labelled FromNow.
            TimeSpan span = baseTime - input;
            string suffix = (span.TotalMinutes > 0) ? Resource.Ago : Resource.FromNow;

            // The sign is already captured in the suffix, so the lookup only sees the magnitude.
            span = new TimeSpan(Math.Abs(span.Ticks));

            return Resource.About + " " +
                RelativeDateOffsets.First(n => span.TotalMinutes < n.Key).Value(span) + " " + suffix;
        }

        public static string HexToUft8(string hexString, int maxSize)
        {
            // The padding becomes the low nibble of the last byte: "414" is read as "4140".
            if (hexString.Length % 2 != 0)
            {
                hexString = hexString + "0";
            }

            byte[] bytes = Converters.HexToBytes(hexString);
            string result = System.Text.Encoding.UTF8.GetString(bytes.ToArray());

            // maxSize counts UTF-16 chars of the decoded text. Invalid UTF-8 decodes to
            // replacement characters.
            if (result.Length <= maxSize)
            {
                return result;
            }

            return result.Substring(0, maxSize);
        }

        /// <summary>
        /// Here maxSize counts hex digits, two per byte, so an odd limit cuts a byte in half.
        /// </summary>
        public static string Utf8ToHex(string utf8String, int maxSize)
        {
            var result = System.Text.Encoding.UTF8.GetBytes(utf8String).ToHexString();

            if (result.Length <= maxSize)
            {
                return result;
            }

            return result.Substring(0, maxSize);
        }

        /// <summary>
        /// Holds only if decoding and re-encoding reproduce the text exactly. Lowercase digits,
        /// invalid UTF-8 or truncation all give false, because the output is always uppercase.
        /// </summary>
        public static bool IsCorrectHexUtf8String(string hexString, int maxSize)
        {
            if (hexString.Length % 2 != 0)
            {
                hexString = hexString + "0";
            }

            return Application.Core.Utils.Converters.Utf8ToHex(Application.Core.Utils.Converters.HexToUft8(hexString, maxSize), maxSize) == hexString;
        }

        public static bool Test()
        {
            const string utf = "\u0001" + "4";

            var res = new string(utf.Select(c => c < ' ' ? '□' : c).ToArray());
            var res2 = utf.Replace("\\", "□\\");
            return true;
        }

        /// <summary>
        /// Swaps the two bytes: 0x1234 gives 0x3412.
        /// </summary>
        public static ushort Reverse(this ushort input)
        {
            return (ushort)(((input & 0xFF) << 8) + (input >> 8));
        }
    }
}
