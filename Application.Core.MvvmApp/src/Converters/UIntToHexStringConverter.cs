using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Shows an unsigned number in hexadecimal, padded to the number of digits given as parameter.
    /// </summary>
    public class UIntToHexStringConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToUInt32(value, culture).ToString("X" + (parameter ?? string.Empty), culture);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return uint.TryParse(value as string, NumberStyles.HexNumber, culture, out var number) ? number : 0u;
        }
    }
}
