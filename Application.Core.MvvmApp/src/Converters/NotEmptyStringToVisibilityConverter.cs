using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Visible while the text is not empty, otherwise collapsed.
    /// </summary>
    public class NotEmptyStringToVisibilityConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value as string) ? MvxVisibility.Visible : MvxVisibility.Collapsed;
        }
    }
}
