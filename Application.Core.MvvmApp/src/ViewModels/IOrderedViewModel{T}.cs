namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// A view model sorted among its siblings by OrderKey.
    /// </summary>
    public interface IOrderedViewModel<out T> : IOrderedViewModel
    {
        T OrderKey { get; }
    }
}
