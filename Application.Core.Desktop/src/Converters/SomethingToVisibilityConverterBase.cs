using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace Application.Core.Desktop.Converters
{
	/// <summary>
	/// Hands WPF's conversion to a shared converter that answers in MvxVisibility and gives WPF a
	/// Visibility back. A WPF Visibility coming in is handed over as MvxVisibility.
	/// </summary>
	public abstract class SomethingToVisibilityConverterBase : IValueConverter
	{
		private static readonly WpfVisibility Native = new WpfVisibility();

		private readonly IMvxValueConverter _wrapped;

		protected SomethingToVisibilityConverterBase(IMvxValueConverter wrapped)
		{
			_wrapped = wrapped;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is Visibility visibility)
			{
				value = visibility == Visibility.Visible ? MvxVisibility.Visible : visibility == Visibility.Hidden ? MvxVisibility.Hidden : MvxVisibility.Collapsed;
			}

			var result = _wrapped.Convert(value, targetType, parameter, culture);
			return result is MvxVisibility mvxVisibility ? Native.ToNative(mvxVisibility) : result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return _wrapped.ConvertBack(value, targetType, parameter, culture);
		}
	}
}
