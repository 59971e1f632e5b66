// Stand-in for the MvvmCross library: the view model contracts.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Navigation calls Prepare, then Initialize; the view calls the View* members as it is
    /// created, shown, hidden and destroyed.
    /// </summary>
    public interface IMvxViewModel
    {
        void Prepare();

        Task Initialize();

        void ViewCreated();

        void ViewAppearing();

        void ViewAppeared();

        void ViewDisappearing();

        void ViewDisappeared();

        void ViewDestroy(bool viewFinishing = true);
    }

    /// <summary>
    /// A view model that navigation prepares with a parameter (after Prepare()).
    /// </summary>
    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    /// <summary>
    /// A view model whose navigation ends with a result: the navigation service puts a source in
    /// CloseCompletionSource and completes it when the view model is closed.
    /// </summary>
    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }
}
