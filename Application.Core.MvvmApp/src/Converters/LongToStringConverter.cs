using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Shows a long number as text; text that is no number converts back to zero.
    /// </summary>
    public class LongToStringConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() ?? string.Empty;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return long.TryParse(value as string, NumberStyles.Integer, culture, out var number) ? number : 0L;
        }
    }
}
