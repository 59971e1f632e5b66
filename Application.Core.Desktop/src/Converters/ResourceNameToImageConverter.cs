using System;
using System.Globalization;
using System.Windows.Data;
using Application.Core.Resources;

namespace Application.Core.Desktop.Converters
{
	public class ResourceNameToImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Non-string input yields null. A missing key also makes GetObject return null, and a
			// resource that isn't a byte array makes the cast throw.
			var key = value as string;

			if (key == null) return null;

			return (byte[])Assets.ResourceManager.GetObject(key, CultureInfo.CurrentCulture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
