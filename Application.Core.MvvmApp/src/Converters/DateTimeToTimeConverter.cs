using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Shows the time of day of a date, as hours and minutes or in the format given as parameter.
    /// </summary>
    public class DateTimeToTimeConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime dateTime ? dateTime.ToString(parameter as string ?? "HH:mm", culture) : string.Empty;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DateTime.TryParse(value as string, culture, DateTimeStyles.NoCurrentDateDefault, out var time)
                ? DateTime.Today + time.TimeOfDay
                : DateTime.Today;
        }
    }
}
