// Stand-in for the MvvmCross.Platforms.Wpf package: makes the view of a view-model request.
using System.Windows;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Wpf.Views
{
    public interface IMvxWpfViewLoader
    {
        /// <summary>
        /// Creates the view registered for the request's view model type, bound to the request's
        /// view model (loaded when the request holds none).
        /// </summary>
        FrameworkElement CreateView(MvxViewModelRequest request);
    }
}
