using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Shows a number in hexadecimal, padded to the number of digits given as parameter.
    /// </summary>
    public class IntToHexStringConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToInt32(value, culture).ToString("X" + (parameter ?? string.Empty), culture);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return int.TryParse(value as string, NumberStyles.HexNumber, culture, out var number) ? number : 0;
        }
    }
}
