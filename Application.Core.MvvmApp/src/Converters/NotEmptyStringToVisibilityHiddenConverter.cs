using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Visible while the text is not empty, otherwise hidden.
    /// </summary>
    public class NotEmptyStringToVisibilityHiddenConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value as string) ? MvxVisibility.Visible : MvxVisibility.Hidden;
        }
    }
}
