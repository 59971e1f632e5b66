// Stand-in for the MvvmCross.Platforms.Wpf package: a window bound to a view model.
using System;
using System.Windows;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Wpf.Views
{
    /// <summary>
    /// Its ViewModel is its DataContext. The main window starts the application as soon as its
    /// XAML is loaded (Initialized), so the container is ready when its constructor goes on. The
    /// view model hears ViewAppearing/ViewAppeared on load and ViewDisappearing/ViewDisappeared
    /// when the window closes.
    /// </summary>
    public class MvxWindow : Window, IMvxView
    {
        public MvxWindow()
        {
            Initialized += OnInitialized;
            Loaded += OnLoaded;
            Closed += OnClosed;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set => DataContext = value;
        }

        private void OnInitialized(object sender, EventArgs e)
        {
            if (this == System.Windows.Application.Current?.MainWindow)
            {
                (System.Windows.Application.Current as MvxApplication)?.ApplicationInitialized();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.ViewAppearing();
            ViewModel?.ViewAppeared();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            ViewModel?.ViewDisappearing();
            ViewModel?.ViewDisappeared();
            ViewModel?.ViewDestroy();
        }
    }
}
