// Stand-in for the MvvmCross library: navigation between view models.
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        /// <summary>
        /// Prepares viewModel and shows it; true when the presenter showed it.
        /// </summary>
        Task<bool> Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Constructs a TViewModel through the container, prepares and shows it.
        /// </summary>
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : class, IMvxViewModel;

        /// <summary>
        /// Prepares and shows viewModel; the task ends with the result it is closed with
        /// (default when it is closed without one or the navigation is cancelled).
        /// </summary>
        Task<TResult> Navigate<TResult>(IMvxViewModelResult<TResult> viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// As Navigate&lt;TResult&gt;, with Prepare(param) run after Prepare().
        /// </summary>
        Task<TResult> Navigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Closes the view of viewModel; a navigation awaiting its result ends with default.
        /// </summary>
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);

        /// <summary>
        /// Closes the view of viewModel and ends the navigation awaiting it with result.
        /// </summary>
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);
    }
}
