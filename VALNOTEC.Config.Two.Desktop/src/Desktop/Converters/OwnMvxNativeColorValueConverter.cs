using MvvmCross.Plugin.Color;
using System.Drawing;
using System.Globalization;

namespace VALNOTEC.Config.Two.Desktop.Converters
{
    public class OwnMvxNativeColorValueConverter : MvxNativeColorValueConverter
    {
        public OwnMvxNativeColorValueConverter() { }

        /// <summary>
        /// Identity conversion: the incoming System.Drawing.Color is returned unchanged.
        /// </summary>
        protected override Color Convert(Color value, object parameter, CultureInfo culture)
        {
            return value;
        }

    }
}
