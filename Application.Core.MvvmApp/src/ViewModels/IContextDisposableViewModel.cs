namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// A view model that removes its model from the current configuration when it is removed.
    /// </summary>
    public interface IContextDisposableViewModel
    {
        void ContextDispose();
    }
}
