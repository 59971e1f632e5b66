using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Utils;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Takes a pattern with result groups and returns the chosen element when the search closes.
    /// It is shown as a dialog, so its caller waits for that element.
    /// </summary>
    public class SearchViewModel : BaseDialogViewModel<SearchInputModel, SearchedElement>
    {
        private string _filterText;
        private ICollection<SearchedElementsGroup> _searchedElementsGroups;

        private readonly IMvxNavigationService _navigationService;

        public string FilterText
        {
            get => _filterText;
            set
            {
                SetProperty(ref _filterText, value);
                ChangeFilteringText(value);
            }
        }

        public ICollection<SearchedElementsGroup> SearchedElementsGroups
        {
            get => _searchedElementsGroups;
            set => SetProperty(ref _searchedElementsGroups, value);
        }

        public SearchViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public async void NavigateToSelectedItemCommand(SearchedElement searchedElement)
        {
            if (searchedElement == null)
            {
                return;
            }

            // Dialog targets open on top of the search. The element is then stored and
            // SearchAction raised so the open dialog can jump to the item. Other targets are
            // returned as the result, and the caller navigates.
            if (searchedElement.ViewModel is BaseDialogViewModel)
            {
                await _navigationService.Navigate(searchedElement.ViewModel);
                SearchAssistant.SearchedElement = searchedElement;
                SearchAssistant.Search();
            }
            else
            {
                await CloseCommand(searchedElement);
            }
        }

        public override void Prepare(SearchInputModel inputModel)
        {
            // Null input leaves the groups unset.
            if (inputModel == null)
            {
                return;
            }

            // The filter field starts with the pattern, so typing there goes on from it.
            _filterText = inputModel.Pattern;

            // Groups without elements are dropped. Every element gets the pattern so its
            // highlighting matches the query.
            SearchedElementsGroups = inputModel.SearchedElementsGroups.Where(e => e.SearchedElements.Count > 0).ToList();

            foreach (var group in SearchedElementsGroups)
            {
                foreach (var searchedElement in group.SearchedElements)
                {
                    searchedElement.SearchPattern = inputModel.Pattern;
                }
            }
        }

        public void ClearFilterTextCommand()
        {
            FilterText = string.Empty;
        }

        public void ChangeFilteringText(string filteringText)
        {
            // Empty text clears the list to null rather than to an empty list.
            if (string.IsNullOrEmpty(filteringText))
            {
                SearchedElementsGroups = null;
                return;
            }

            var searchedElementsGroups = new List<SearchedElementsGroup>();
            // Subscribers fill this list during Publish. It is read right after, so only elements
            // added during that call are shown.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new SearchMessage(this, searchedElementsGroups, filteringText));

            SearchedElementsGroups = searchedElementsGroups.Where(e => e.SearchedElements.Count > 0).ToList();
            foreach (var group in SearchedElementsGroups)
            {
                foreach (var searchedElement in group.SearchedElements)
                {
                    searchedElement.SearchPattern = filteringText;
                }
            }
        }
    }
}
