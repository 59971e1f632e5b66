// Stand-in for the MvvmCross library: builds and prepares the view model of a request.
namespace MvvmCross.ViewModels
{
    public interface IMvxViewModelLoader
    {
        /// <summary>
        /// Takes the request's instance, or constructs a view model of its type, then runs
        /// Prepare() and starts Initialize().
        /// </summary>
        IMvxViewModel LoadViewModel(MvxViewModelRequest request);

        /// <summary>
        /// As LoadViewModel(request), with Prepare(parameter) run after Prepare().
        /// </summary>
        IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter parameter);
    }
}
