using System.Collections.Generic;
using MvvmCross.Plugin.Messenger;
using Application.Core.MvvmApp.Models;

namespace Application.Core.MvvmApp.Messages
{
    /// <summary>
    /// Asks every page to add the elements matching SearchText to SearchElementsGroups. The
    /// subscribers fill the list while the message is published.
    /// </summary>
    public class SearchMessage : MvxMessage
    {
        public List<SearchedElementsGroup> SearchElementsGroups { get; }

        public string SearchText { get; }

        public SearchMessage(object sender, List<SearchedElementsGroup> searchElementsGroups, string searchText) : base(sender)
        {
            SearchElementsGroups = searchElementsGroups;
            SearchText = searchText;
        }
    }
}
