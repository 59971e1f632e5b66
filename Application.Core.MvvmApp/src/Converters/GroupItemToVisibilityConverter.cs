using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;
using Application.Core.MvvmApp.Models.ListModels;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Visible for a group row, collapsed for any other row.
    /// </summary>
    public class GroupItemToVisibilityConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is GroupListItemModel ? MvxVisibility.Visible : MvxVisibility.Collapsed;
        }
    }
}
