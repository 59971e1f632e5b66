// Stand-in for the MvvmCross library: the navigation service.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    /// <summary>
    /// Each navigation prepares the view model through the loader and hands an
    /// MvxViewModelInstanceRequest to the IMvxViewPresenter registered in Mvx.IoCProvider, on the
    /// main thread. Without a registered presenter nothing is shown and the navigation counts as
    /// done.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewModelLoader _viewModelLoader;

        /// <summary>
        /// The result sources of the navigations that wait for a view model to be closed.
        /// </summary>
        private readonly ConditionalWeakTable<IMvxViewModel, TaskCompletionSource<object>> _pendingResults =
            new ConditionalWeakTable<IMvxViewModel, TaskCompletionSource<object>>();

        /// <summary>
        /// This stub ignores navigationCache, unlike MvvmCross, which stores it on the service.
        /// </summary>
        public MvxNavigationService(IMvxNavigationCache navigationCache, IMvxViewModelLoader viewModelLoader)
        {
            _viewModelLoader = viewModelLoader;
        }

        public Task<bool> Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            // This stub ignores presentationBundle and cancellationToken and raises no navigation
            // events. MvvmCross copies the bundle's data into the request's presentation values
            // and raises WillNavigate and DidNavigate around the show.
            var request = new MvxViewModelInstanceRequest(viewModel);
            _viewModelLoader.LoadViewModel(request);
            return Show(request);
        }

        public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : class, IMvxViewModel
        {
            var viewModel = _viewModelLoader.LoadViewModel(new MvxViewModelRequest(typeof(TViewModel)));
            return Show(new MvxViewModelInstanceRequest(viewModel));
        }

        public Task<TResult> Navigate<TResult>(IMvxViewModelResult<TResult> viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            return NavigateForResult(viewModel, request => _viewModelLoader.LoadViewModel(request), cancellationToken);
        }

        public Task<TResult> Navigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            return NavigateForResult(viewModel, request => _viewModelLoader.LoadViewModel(request, param), cancellationToken);
        }

        public virtual async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            var closed = await ClosePresented(viewModel);
            if (_pendingResults.TryGetValue(viewModel, out var resultSource))
            {
                resultSource.TrySetResult(null);
            }

            return closed;
        }

        public virtual async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            var closed = await ClosePresented(viewModel);
            viewModel.CloseCompletionSource?.TrySetResult(result);
            return closed;
        }

        /// <summary>
        /// Gives the view model a new result source, prepares and shows it, and waits until a
        /// Close completes the source. A view model that is not shown, closed without a result or
        /// whose navigation is cancelled ends with default.
        /// </summary>
        private async Task<TResult> NavigateForResult<TResult>(IMvxViewModelResult<TResult> viewModel, Action<MvxViewModelRequest> load, CancellationToken cancellationToken)
        {
            var resultSource = new TaskCompletionSource<object>();
            viewModel.CloseCompletionSource = resultSource;
            _pendingResults.AddOrUpdate(viewModel, resultSource);
            try
            {
                using (cancellationToken.Register(() => resultSource.TrySetCanceled()))
                {
                    var request = new MvxViewModelInstanceRequest(viewModel);
                    load(request);
                    if (!await Show(request))
                    {
                        return default;
                    }

                    var result = await resultSource.Task;
                    return result is TResult typed ? typed : default;
                }
            }
            catch (OperationCanceledException)
            {
                return default;
            }
            finally
            {
                if (_pendingResults.TryGetValue(viewModel, out var current) && current == resultSource)
                {
                    _pendingResults.Remove(viewModel);
                }
            }
        }

        private static async Task<bool> Show(MvxViewModelRequest request)
        {
            var presenter = Presenter;
            if (presenter == null)
            {
                return true;
            }

            var shown = false;
            await MvxMainThreadAsyncDispatcher.Current.ExecuteOnMainThreadAsync(async () => shown = await presenter.Show(request), false);
            return shown;
        }

        private static async Task<bool> ClosePresented(IMvxViewModel viewModel)
        {
            var presenter = Presenter;
            if (presenter == null)
            {
                return true;
            }

            var closed = false;
            await MvxMainThreadAsyncDispatcher.Current.ExecuteOnMainThreadAsync(async () => closed = await presenter.Close(viewModel), false);
            return closed;
        }

        /// <summary>
        /// This stub looks up the presenter directly. MvvmCross navigation instead goes through the
        /// registered IMvxViewDispatcher, which passes the request on to the presenter on the main
        /// thread.
        /// </summary>
        private static IMvxViewPresenter Presenter =>
            Mvx.IoCProvider.CanResolve<IMvxViewPresenter>() ? Mvx.IoCProvider.Resolve<IMvxViewPresenter>() : null;
    }
}
