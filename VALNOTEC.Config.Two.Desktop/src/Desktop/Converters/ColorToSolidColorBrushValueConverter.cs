using System;
using System.Windows.Data;
using System.Windows.Media;

namespace VALNOTEC.Config.Two.Desktop.Converters
{
    /// <summary>
    /// One-way converter from System.Drawing.Color to a WPF brush; ConvertBack always throws.
    /// </summary>
    public class ColorToSolidColorBrushValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (value is System.Drawing.Color)
            {
                var col = (System.Drawing.Color)value;
                // Channels are copied one to one, so alpha is kept; any other non-null input type
                // throws rather than falling back.
                return new SolidColorBrush(Color.FromArgb(col.A, col.R, col.G, col.B));
            }

            var type = value.GetType();

            throw new InvalidOperationException("Unsupported type [" + type.Name + "]");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
