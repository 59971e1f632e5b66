using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Collapses what is visible and shows what is not.
    /// </summary>
    public class VisibilityNegativeConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is MvxVisibility visibility && visibility == MvxVisibility.Visible ? MvxVisibility.Collapsed : MvxVisibility.Visible;
        }
    }
}
