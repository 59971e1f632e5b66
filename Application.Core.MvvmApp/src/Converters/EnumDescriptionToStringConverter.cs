/*
 * Turns a bound value into display text: an enum by its description, anything else by ToString,
 * and null as an empty string.
 */
using System;
using System.Globalization;
using Application.Core.Utils;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Shows an enum value by its description.
    /// </summary>
    public class EnumDescriptionToStringConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The enum check comes first, so an enum is never shown by its plain ToString here.
            return value is Enum enumValue ? enumValue.EnumDescriptionToString() : value?.ToString() ?? string.Empty;
        }
    }
}
