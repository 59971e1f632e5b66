/*
 * Converts a count of ten-millisecond ticks to hours and back, where 360000 ticks (100 per second
 * times 3600) make one hour.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Shows a time counted in tens of milliseconds in hours.
    /// </summary>
    public class TenMillisecondToHoursConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null shows 0 hours; for example 540000 ticks give 1.5.
            return value == null ? 0d : System.Convert.ToDouble(value, culture) / 360000;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Rounds to the nearest tick before the uint cast, so 1.5 hours gives 540000; null
            // gives 0.
            return (uint)Math.Round(System.Convert.ToDouble(value ?? 0, culture) * 360000);
        }
    }
}
