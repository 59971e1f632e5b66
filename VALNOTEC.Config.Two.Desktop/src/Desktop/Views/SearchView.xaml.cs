using System.Windows;
using System.Windows.Input;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    public partial class SearchView : HostableDialogView
    {
        public SearchView()
        {
            InitializeComponent();

            // Typing goes on in the filter field, after the pattern typed in the main window.
            Loaded += (s, e) =>
            {
                FilterField.Focus();
                FilterField.CaretIndex = FilterField.Text.Length;
            };
        }

        /// <summary>
        /// A click on a result goes to it, as Enter does.
        /// </summary>
        private void Results_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((e.OriginalSource as FrameworkElement)?.DataContext is SearchedElement searchedElement)
            {
                ((SearchViewModel)DataContext).NavigateToSelectedItemCommand(searchedElement);
            }
        }
    }
}
