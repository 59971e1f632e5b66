using System;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// A view model sorted among its siblings. Reorder asks the owner to sort the list again.
    /// </summary>
    public interface IOrderedViewModel
    {
        event Action Reorder;
    }
}
