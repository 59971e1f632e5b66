using MvvmCross.Platforms.Wpf.Views;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// The search results of SearchViewModel, shown in the main view. Its XAML is not written yet.
    /// </summary>
    public class SearchView : MvxWpfView
    {
    }
}
