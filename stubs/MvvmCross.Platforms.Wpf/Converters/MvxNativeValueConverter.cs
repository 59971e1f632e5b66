// Stand-in for the MvvmCross.Platforms.Wpf package: a WPF value converter over an MvvmCross one.
using System;
using System.Globalization;
using System.Windows.Data;
using MvvmCross.Converters;

namespace MvvmCross.Platforms.Wpf.Converters
{
    /// <summary>
    /// Hands WPF's conversions to a T it creates.
    /// </summary>
    public class MvxNativeValueConverter<T> : IValueConverter
        where T : IMvxValueConverter, new()
    {
        protected T Wrapped { get; } = new T();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Wrapped.Convert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Wrapped.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
