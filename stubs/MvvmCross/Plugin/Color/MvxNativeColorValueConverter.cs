// Stand-in for the MvvmCross library: the colour converter that a platform converter wraps.
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace MvvmCross.Plugin.Color
{
    /// <summary>
    /// Hands on a System.Drawing.Color (as Convert makes it); the platform wrapper turns it into
    /// its own colour type.
    /// </summary>
    public class MvxNativeColorValueConverter : MvxValueConverter<System.Drawing.Color>
    {
        protected override object Convert(System.Drawing.Color value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, parameter, culture);
        }

        protected virtual System.Drawing.Color Convert(System.Drawing.Color value, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
