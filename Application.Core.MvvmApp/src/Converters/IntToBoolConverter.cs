using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// True when the number is not zero, or equals the number given as parameter.
    /// </summary>
    public class IntToBoolConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var number = System.Convert.ToInt64(value ?? 0, culture);
            return parameter == null ? number != 0 : number == System.Convert.ToInt64(parameter, culture);
        }
    }
}
