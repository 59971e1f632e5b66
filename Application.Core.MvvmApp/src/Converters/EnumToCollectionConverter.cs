using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Gives all the values of the enum of the value, or of the enum type given as parameter.
    /// </summary>
    public class EnumToCollectionConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumType = parameter as Type ?? value?.GetType();
            return enumType != null && enumType.IsEnum ? Enum.GetValues(enumType).Cast<object>().ToList() : new List<object>();
        }
    }
}
