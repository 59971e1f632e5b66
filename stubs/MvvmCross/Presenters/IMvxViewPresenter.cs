// Stand-in for the MvvmCross library: shows and closes the views of view models.
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    /// <summary>
    /// The navigation service hands its requests to the presenter registered under this
    /// interface in Mvx.IoCProvider.
    /// </summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);

        Task<bool> Close(IMvxViewModel viewModel);
    }
}
