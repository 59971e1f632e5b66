using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// A child view model that adds its own search hits to the group of its owner.
    /// </summary>
    public interface ISearchViewModel
    {
        void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup);
    }
}
