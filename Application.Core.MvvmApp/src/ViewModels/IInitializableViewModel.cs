namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// A view model that is filled from an observable model after it is constructed.
    /// </summary>
    public interface IInitializableViewModel<in T>
    {
        void Initialize(T observable);
    }
}
