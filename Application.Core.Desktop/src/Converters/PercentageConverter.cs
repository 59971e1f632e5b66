using System;
using System.Globalization;
using System.Windows.Data;

namespace Application.Core.Desktop.Converters
{
	public class PercentageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returns value times parameter, so 200 with parameter 0.5 gives 100. A null argument
			// counts as 0, and strings are parsed with the thread's current culture, not the
			// culture argument.
			return System.Convert.ToDouble(value) * System.Convert.ToDouble(parameter);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
