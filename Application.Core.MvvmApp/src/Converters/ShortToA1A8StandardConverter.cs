using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Shows a zero-based number in the A1..A8 notation: letters count groups of eight and digits
    /// the place in the group, so 0 is "A1", 7 is "A8" and 8 is "B1".
    /// </summary>
    public class ShortToA1A8StandardConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var number = System.Convert.ToInt32(value, culture);
            return $"{(char)('A' + number / 8)}{number % 8 + 1}";
        }
    }
}
