using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Shows any value as text; null as an empty text.
    /// </summary>
    public class AnythingToStringConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() ?? string.Empty;
        }
    }
}
