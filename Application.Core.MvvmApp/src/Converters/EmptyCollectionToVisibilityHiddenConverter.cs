using System;
using System.Globalization;
using System.Collections;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Visible while the collection is empty or missing, otherwise hidden.
    /// </summary>
    public class EmptyCollectionToVisibilityHiddenConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is IEnumerable items && items.GetEnumerator().MoveNext()) ? MvxVisibility.Visible : MvxVisibility.Hidden;
        }
    }
}
