using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Application.Core.Domain.Device;
using Application.Core.Resources;
using Application.Core.Utils.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Application.Core.Utils
{
    /// <summary>
    /// Text validators (used as Func&lt;string, bool&gt; by the list items), text and enum helpers.
    /// </summary>
    public static class Functions
    {
        private const string HexCharacters = "0123456789abcdefABCDEF";

        /// <summary>
        /// Contact ID / DC-09 account characters: digits and B to F (A stands for 0 and is not
        /// sent).
        /// </summary>
        private const string DcCidCharacters = "0123456789bcdefBCDEF";

        private const string PhoneCharacters = "0123456789+*#";

        private const int MinCodeLength = 4;
        private const int MaxCodeLength = 6;
        private const int MinLongCodeLength = 6;
        private const int MaxLongCodeLength = 7;
        private const int MinPhoneNumberDigits = 3;
        private const int MaxPhoneNumberLength = 20;

        /// <summary>
        /// Length of the readable serial number of a wireless device when padded.
        /// </summary>
        private const int WirelessSerialNumberLength = 8;

        private static readonly Regex MarkRegex = new Regex(@"\{\d+\}");

        #region Validators

        /// <summary>
        /// Printable ASCII only (space to '~'). An empty text is valid.
        /// </summary>
        public static bool IsValidBasicText(this string text)
        {
            return text != null && text.All(c => c >= ' ' && c <= '~');
        }

        /// <summary>
        /// A port number from 1 to 65535, digits only.
        /// </summary>
        public static bool IsValidPort(this string text)
        {
            return IsOnlyDigits(text) && text.Length <= 5 &&
                   int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var port) && port >= 1 && port <= 65535;
        }

        /// <summary>
        /// An access code: 4 to 6 digits.
        /// </summary>
        public static bool IsCodeText(this string text)
        {
            return IsOnlyDigits(text) && text.Length >= MinCodeLength && text.Length <= MaxCodeLength;
        }

        /// <summary>
        /// A long access code, as higher security grades require: 6 or 7 digits.
        /// </summary>
        public static bool IsLongCodeText(string text)
        {
            return IsOnlyDigits(text) && text.Length >= MinLongCodeLength && text.Length <= MaxLongCodeLength;
        }

        /// <summary>
        /// A non-empty hexadecimal code.
        /// </summary>
        public static bool IsHexCodeText(string text)
        {
            return !string.IsNullOrEmpty(text) && IsOnlyHexCharacters(text);
        }

        /// <summary>
        /// Hexadecimal digits only. An empty text is valid.
        /// </summary>
        public static bool IsOnlyHexCharacters(this string text)
        {
            return text != null && text.All(c => HexCharacters.IndexOf(c) >= 0);
        }

        /// <summary>
        /// A non-empty text of decimal digits.
        /// </summary>
        public static bool IsOnlyDigits(this string text)
        {
            return !string.IsNullOrEmpty(text) && text.All(c => c >= '0' && c <= '9');
        }

        /// <summary>
        /// Decimal digits, or an empty text.
        /// </summary>
        public static bool IsOnlyDigitsEmptyable(string text)
        {
            return text != null && (text.Length == 0 || IsOnlyDigits(text));
        }

        public static bool IsOnlyDcCidCharacters(this string text)
        {
            return text != null && text.All(c => DcCidCharacters.IndexOf(c) >= 0);
        }

        /// <summary>
        /// Characters a phone number may be typed with. An empty text is valid.
        /// </summary>
        public static bool IsOnlyPhoneCharacters(this string text)
        {
            return text != null && text.All(c => PhoneCharacters.IndexOf(c) >= 0);
        }

        /// <summary>
        /// A phone number: an optional leading '+', then digits, '*' or '#', with at least 3
        /// digits and at most 20 characters.
        /// </summary>
        public static bool IsPhoneNumber(this string text)
        {
            if (string.IsNullOrEmpty(text) || text.Length > MaxPhoneNumberLength)
            {
                return false;
            }

            var body = text[0] == '+' ? text.Substring(1) : text;
            return body.All(c => (c >= '0' && c <= '9') || c == '*' || c == '#') &&
                   body.Count(c => c >= '0' && c <= '9') >= MinPhoneNumberDigits;
        }

        /// <summary>
        /// A phone number, or an empty text.
        /// </summary>
        public static bool IsPhoneNumberEmptyable(string text)
        {
            return text != null && (text.Length == 0 || IsPhoneNumber(text));
        }

        /// <summary>
        /// Characters a wireless device serial number is typed with (hexadecimal digits).
        /// </summary>
        public static bool IsWirelessDeviceSerialNumberCharacter(this string text)
        {
            return IsOnlyHexCharacters(text);
        }

        /// <summary>
        /// A number with at most decimals digits after the point; '.' and ',' both count as the
        /// point. result is the text with a '.' point, ready for parsing with an invariant culture.
        /// </summary>
        public static bool IsFloatingNumber(string text, out string result, int decimals)
        {
            result = text?.Replace(',', '.');
            if (string.IsNullOrEmpty(result))
            {
                return false;
            }

            var pattern = decimals > 0 ? $@"^-?\d+(\.\d{{0,{decimals}}})?$" : @"^-?\d+$";
            return Regex.IsMatch(result, pattern);
        }

        /// <summary>
        /// Encryption key given as hexadecimal digits: an even count of them, from minLength to
        /// maxLength characters.
        /// </summary>
        public static bool IsValidEncryptionKey(string key, int minLength, int maxLength)
        {
            return !string.IsNullOrEmpty(key) && IsOnlyHexCharacters(key) && key.Length % 2 == 0 &&
                   key.Length >= minLength && key.Length <= maxLength;
        }

        /// <summary>
        /// Encryption key of exactly length hexadecimal digits.
        /// </summary>
        public static bool IsValidEncryptionKey(string key, int length)
        {
            return IsValidEncryptionKey(key, length, length);
        }

        /// <summary>
        /// Two users may not share a code. An empty code (a user without one) never conflicts.
        /// </summary>
        public static bool IsAvialableCode(this string code, string otherCode)
        {
            if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(otherCode))
            {
                return true;
            }

            return !string.Equals(code, otherCode, StringComparison.Ordinal);
        }

        #endregion

        #region Text

        /// <summary>
        /// A copy of the text. A null text gives an empty one, or null when nullAsEmpty is false.
        /// </summary>
        public static string StringClone(this string text, bool nullAsEmpty = true)
        {
            if (text == null)
            {
                return nullAsEmpty ? string.Empty : null;
            }

            return new string(text.ToCharArray());
        }

        public static string EncloseInQuotations(string text)
        {
            return $"\"{text}\"";
        }

        /// <summary>
        /// Lays out serialized JSON with indentation, so a saved file can be read and edited by
        /// hand.
        /// </summary>
        public static string FormatOutput(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return json;
            }

            return JToken.Parse(json).ToString(Formatting.Indented);
        }

        /// <summary>
        /// Fills the {0}, {1} ... marks of a resource template.
        /// </summary>
        public static string FormatTemplateWith(string template, params object[] values)
        {
            return string.Format(CultureInfo.CurrentCulture, template, values);
        }

        /// <summary>
        /// Removes the {0}, {1} ... marks of a resource template, e.g. "Peripheral {1} lost" gives
        /// "Peripheral lost" when trimSpaces is set (the spaces left around a mark are merged and
        /// the text is trimmed).
        /// </summary>
        public static string StripMarks(string template, bool trimSpaces)
        {
            if (string.IsNullOrEmpty(template))
            {
                return template;
            }

            var text = MarkRegex.Replace(template, string.Empty);
            if (trimSpaces)
            {
                text = Regex.Replace(text, @"\s{2,}", " ").Trim();
            }

            return text;
        }

        /// <summary>
        /// A percentage, e.g. 75 gives "75%", or "75 %" with withSpace.
        /// </summary>
        public static string ValueToPercentString(int value, bool withSpace)
        {
            return withSpace ? $"{value} %" : $"{value}%";
        }

        /// <summary>
        /// The phone number in the form the device stores for an output's activation numbers:
        /// without spaces, dashes or brackets, and with a leading "00" written as "+". The output
        /// id and slot only tell which entry the number goes to; an empty number stays empty.
        /// </summary>
        public static string PhoneNumberToEC1Format(string phoneNumber, int outputId, int slot)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                return string.Empty;
            }

            var number = new string(phoneNumber.Where(c => !char.IsWhiteSpace(c) && c != '-' && c != '(' && c != ')').ToArray());
            if (number.StartsWith("00"))
            {
                number = "+" + number.Substring(2);
            }

            return number;
        }

        /// <summary>
        /// The readable (hexadecimal) serial number of a wireless device; padded gives the
        /// 8-digit form the device stores.
        /// </summary>
        public static string WirelessDeviceSerialNumberToString(this uint serialNumber, bool padded = false)
        {
            return serialNumber.ToHexString(padded ? WirelessSerialNumberLength : 0);
        }

        /// <summary>
        /// The number of characters a serial number is typed with: its padded form.
        /// </summary>
        public static int SerialNumberLength(uint serialNumber)
        {
            return serialNumber.WirelessDeviceSerialNumberToString(true).Length;
        }

        /// <summary>
        /// Cuts the text so its UTF-8 form takes at most maxBytes bytes, without splitting a
        /// character.
        /// </summary>
        public static string ShortenStringToByteSize(string text, int maxBytes)
        {
            if (string.IsNullOrEmpty(text) || Encoding.UTF8.GetByteCount(text) <= maxBytes)
            {
                return text;
            }

            var builder = new StringBuilder();
            var size = 0;
            var enumerator = StringInfo.GetTextElementEnumerator(text);
            while (enumerator.MoveNext())
            {
                var element = enumerator.GetTextElement();
                var elementSize = Encoding.UTF8.GetByteCount(element);
                if (size + elementSize > maxBytes)
                {
                    break;
                }

                builder.Append(element);
                size += elementSize;
            }

            return builder.ToString();
        }

        /// <summary>
        /// The text after addedText replaces the selection (selectionStart, selectionLength) of
        /// currentText, with addedText cut so the UTF-8 size of the result stays within
        /// maxByteLength.
        /// </summary>
        public static string AddedTextToFixedByteLength(string currentText, string addedText, int selectionStart, int selectionLength, int maxByteLength)
        {
            currentText = currentText ?? string.Empty;
            addedText = addedText ?? string.Empty;
            selectionStart = Math.Max(0, Math.Min(selectionStart, currentText.Length));
            selectionLength = Math.Max(0, Math.Min(selectionLength, currentText.Length - selectionStart));

            var before = currentText.Substring(0, selectionStart);
            var after = currentText.Substring(selectionStart + selectionLength);
            var freeBytes = maxByteLength - Encoding.UTF8.GetByteCount(before) - Encoding.UTF8.GetByteCount(after);

            return before + ShortenStringToByteSize(addedText, Math.Max(0, freeBytes)) + after;
        }

        /// <summary>
        /// The 128 ASCII characters, in code order, so an item's index is its code. Control
        /// characters are shown by their names, e.g. "13 (CR)".
        /// </summary>
        public static IEnumerable<string> GetAllAsciiCharacters()
        {
            string[] controlNames =
            {
                "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "TAB", "LF", "VT", "FF", "CR", "SO", "SI",
                "DLE", "DC1", "DC2", "DC3", "DC4", "NAK", "SYN", "ETB", "CAN", "EM", "SUB", "ESC", "FS", "GS", "RS", "US"
            };

            for (var code = 0; code < 128; code++)
            {
                if (code < controlNames.Length)
                {
                    yield return $"{code} ({controlNames[code]})";
                }
                else if (code == ' ')
                {
                    yield return $"{code} (SP)";
                }
                else if (code == 127)
                {
                    yield return $"{code} (DEL)";
                }
                else
                {
                    yield return $"{code} ({(char)code})";
                }
            }
        }

        /// <summary>
        /// Joins the items' texts with the separator.
        /// </summary>
        public static string ConcatWith<T>(this IEnumerable<T> items, string separator)
        {
            return string.Join(separator, items);
        }

        #endregion

        #region Collections and bytes

        /// <summary>
        /// The items that are in only one of the two sequences (in first and not in second, then
        /// in second and not in first).
        /// </summary>
        public static IEnumerable<T> DifferenceWith<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            var firstList = (first ?? Enumerable.Empty<T>()).ToList();
            var secondList = (second ?? Enumerable.Empty<T>()).ToList();
            return firstList.Where(item => !secondList.Contains(item))
                .Concat(secondList.Where(item => !firstList.Contains(item)));
        }

        /// <summary>
        /// Bit n of the mask is set when the partition with id n is selected.
        /// </summary>
        public static uint GetPartitionsMask(this IDictionary<short, bool> partitions)
        {
            uint mask = 0;
            if (partitions == null)
            {
                return mask;
            }

            foreach (var partition in partitions.Where(p => p.Value && p.Key >= 0 && p.Key < 32))
            {
                mask |= 1u << partition.Key;
            }

            return mask;
        }

        /// <summary>
        /// Copies source into target from index on.
        /// </summary>
        public static void Replace(byte[] target, int index, byte[] source)
        {
            Array.Copy(source, 0, target, index, source.Length);
        }

        #endregion

        #region Enums

        /// <summary>
        /// The text of the value's Description, looked up in the resources (the description itself
        /// when the resources have no such key). Data of a DescriptionParametrized attribute fill
        /// its marks, each also looked up. A value without a Description gives its name.
        /// </summary>
        public static string EnumDescriptionToString(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var attribute = GetDescriptionAttribute(value);
            if (attribute == null)
            {
                return value.ToString();
            }

            var text = Localize(attribute.Description);
            if (attribute is DescriptionParametrizedAttribute parametrized && parametrized.Data.Length > 0)
            {
                text = string.Format(CultureInfo.CurrentCulture, text, parametrized.Data.Select(d => (object)Localize(d)).ToArray());
            }

            return text;
        }

        /// <summary>
        /// The Description of the value as written (the resource key), or its name when it has
        /// none.
        /// </summary>
        public static string GetAttributeDescription(this Enum value)
        {
            return GetDescriptionAttribute(value)?.Description ?? value.ToString();
        }

        /// <summary>
        /// True when the value is marked [Delayed].
        /// </summary>
        public static bool GetAttributeDelayed(this Enum value)
        {
            return GetField(value)?.GetCustomAttribute<DelayedAttribute>() != null;
        }

        extension(DeviceType deviceType)
        {
            /// <summary>
            /// The product name shown to the user.
            /// </summary>
            public string ProductName => deviceType.EnumDescriptionToString();
        }

        private static DescriptionAttribute GetDescriptionAttribute(Enum value)
        {
            return GetField(value)?.GetCustomAttribute<DescriptionAttribute>();
        }

        private static FieldInfo GetField(Enum value)
        {
            var name = Enum.GetName(value.GetType(), value);
            return name == null ? null : value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
        }

        private static string Localize(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            return Resource.ResourceManager.GetString(key, Resource.Culture) ?? key;
        }

        #endregion
    }
}
