// Stand-in for the MvvmCross library: the value converter bases.
using System;
using System.Globalization;

namespace MvvmCross.Converters
{
    /// <summary>
    /// Converts a value to itself; converting back is supported only where a subclass adds it.
    /// </summary>
    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} does not convert back");
        }

        /// <summary>
        /// A null value of a value type becomes its default.
        /// </summary>
        protected static T Cast<T>(object value)
        {
            return value == null ? default : (T)value;
        }
    }

    /// <summary>
    /// A converter from TFrom to any type.
    /// </summary>
    public abstract class MvxValueConverter<TFrom> : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(Cast<TFrom>(value), targetType, parameter, culture);
        }

        protected virtual object Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// A converter from TFrom to TTo and, where a subclass adds it, back.
    /// </summary>
    public abstract class MvxValueConverter<TFrom, TTo> : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(Cast<TFrom>(value), targetType, parameter, culture);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(Cast<TTo>(value), targetType, parameter, culture);
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} does not convert {typeof(TFrom).Name}");
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} does not convert back");
        }
    }
}
