using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Visible while the length, or the text length, is above the number given as parameter
    /// (zero without one), otherwise collapsed.
    /// </summary>
    public class LengthToVisibilityConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var length = value is string text ? text.Length : System.Convert.ToInt32(value ?? 0, culture);
            var limit = parameter == null ? 0 : System.Convert.ToInt32(parameter, culture);
            return length > limit ? MvxVisibility.Visible : MvxVisibility.Collapsed;
        }
    }
}
