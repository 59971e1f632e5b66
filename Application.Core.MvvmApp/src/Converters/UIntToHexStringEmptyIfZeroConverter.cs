/*
 * Shows an unsigned value as uppercase hexadecimal, blank for zero or null, and parses the text
 * back.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Shows an unsigned number in hexadecimal, and zero as an empty text.
    /// </summary>
    public class UIntToHexStringEmptyIfZeroConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var number = value == null ? 0u : System.Convert.ToUInt32(value, culture);
            // The parameter, when given, is the minimum digit count of the X format, so 255 with
            // parameter 4 shows 00FF.
            return number == 0 ? string.Empty : number.ToString("X" + (parameter ?? string.Empty), culture);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Blank or non-hex text converts back to 0, the value that is shown as blank.
            return uint.TryParse(value as string, NumberStyles.HexNumber, culture, out var number) ? number : 0u;
        }
    }
}
