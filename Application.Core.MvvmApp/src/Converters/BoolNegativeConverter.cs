/*
 * Negates a bool in both directions; anything that is not true, including null and non-bool
 * values, comes out as true.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Turns true into false and false into true.
    /// </summary>
    public class BoolNegativeConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same rule as Convert, so a binding round trip of a bool returns it unchanged.
            return !(value is bool flag && flag);
        }
    }
}
