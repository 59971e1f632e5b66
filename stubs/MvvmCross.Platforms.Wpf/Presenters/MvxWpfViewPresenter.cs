// Stand-in for the MvvmCross.Platforms.Wpf package: shows views in the root control or as windows.
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Wpf.Presenters
{
    /// <summary>
    /// Shows the view that IMvxWpfViewLoader makes for a request: a window is shown on its own,
    /// any other view becomes the content of the root control. Close closes the window of the view
    /// model, or empties the root control when it shows the view model.
    /// </summary>
    public class MvxWpfViewPresenter : IMvxWpfViewPresenter
    {
        private readonly ContentControl _root;

        public MvxWpfViewPresenter(ContentControl root)
        {
            _root = root;
        }

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var view = Mvx.IoCProvider.Resolve<IMvxWpfViewLoader>().CreateView(request);
            if (view is Window window)
            {
                window.Show();
            }
            else
            {
                _root.Content = view;
            }

            return Task.FromResult(true);
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var window = System.Windows.Application.Current?.Windows.OfType<Window>()
                .FirstOrDefault(w => w != _root && (w as IMvxView)?.ViewModel == viewModel);
            if (window != null)
            {
                window.Close();
                return Task.FromResult(true);
            }

            if ((_root.Content as IMvxView)?.ViewModel == viewModel)
            {
                _root.Content = null;
                return Task.FromResult(true);
            }

            return Task.FromResult(false);
        }
    }
}
