/*
 * Chains the three optional converters into one: Convert feeds each non-null converter's result
 * into the next in the order 1, 2, 3, and ConvertBack walks them 3, 2, 1 so each step is undone in
 * reverse.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Runs up to three converters in a row; back conversion runs them in reverse order.
    /// </summary>
    public class CombiningConverter : MvxValueConverter
    {
        public IMvxValueConverter Converter1 { get; set; }

        public IMvxValueConverter Converter2 { get; set; }

        public IMvxValueConverter Converter3 { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (var converter in new[] { Converter1, Converter2, Converter3 })
            {
                // Unset slots are skipped, so with none set the value passes through unchanged.
                if (converter != null)
                {
                    // Every stage gets the same targetType, parameter and culture, not one of its
                    // own.
                    value = converter.Convert(value, targetType, parameter, culture);
                }
            }

            return value;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (var converter in new[] { Converter3, Converter2, Converter1 })
            {
                if (converter != null)
                {
                    value = converter.ConvertBack(value, targetType, parameter, culture);
                }
            }

            return value;
        }
    }
}
