// Stand-in for the MvvmCross.Platforms.Wpf package: a user control bound to a view model.
using System;
using System.Windows;
using System.Windows.Controls;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Wpf.Views
{
    /// <summary>
    /// Its ViewModel is its DataContext. The view model hears ViewAppearing/ViewAppeared when the
    /// view loads and ViewDisappearing/ViewDisappeared when it unloads; Dispose stops that.
    /// </summary>
    public class MvxWpfView : UserControl, IMvxView, IDisposable
    {
        public MvxWpfView()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set => DataContext = value;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Loaded -= OnLoaded;
                Unloaded -= OnUnloaded;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.ViewAppearing();
            ViewModel?.ViewAppeared();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.ViewDisappearing();
            ViewModel?.ViewDisappeared();
        }
    }
}
