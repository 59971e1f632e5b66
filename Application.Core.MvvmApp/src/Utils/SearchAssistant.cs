using System;
using MvvmCross.Plugin.Messenger;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;

namespace Application.Core.MvvmApp.Utils
{
    /// <summary>
    /// Static hand-off between the search screen and the dialog it opens. SearchedElement must be
    /// set before Search raises SearchAction.
    /// </summary>
    public class SearchAssistant
    {
        /// <summary>
        /// A static event keeps its subscribers referenced until they unsubscribe.
        /// </summary>
        public static event Action SearchAction;
        public static SearchedElement SearchedElement { get; set; }

        public static void Search()
        {
            SearchAction?.Invoke();
        }

        /// <summary>
        /// Hidden groups, and hidden items with all their children, are skipped. Matching is a
        /// case-insensitive substring test on the whole path. For example, "Inputs -&gt; Zone 1"
        /// matches "zone". searchText must not be null.
        /// </summary>
        public static void AddGroup(BaseViewModel sender, GroupListItemModel group, SearchedElementsGroup searchElementsGroups, string searchText, string prefix = null, BaseViewModel subViewModel = null)
        {
            if (!group.IsVisible)
            {
                return;
            }

            foreach (var item in group.Items)
            {
                var secondPrefix = $"{group.Text} -> {item.ToSearchingString()}";
                var newPrefix = string.IsNullOrEmpty(prefix) ? secondPrefix : $"{prefix} -> {secondPrefix}";

                if (item.IsVisible)
                {
                    if (newPrefix.ToLower().Contains(searchText.ToLower()))
                    {
                        searchElementsGroups.SearchedElements.Add(new SearchedElement
                        {
                            Item = item,
                            Message = newPrefix,
                            ViewModel = sender,
                            SubViewModel = subViewModel
                        });
                    }

                    if (item.Items != null && item.Items.Count > 0)
                    {
                        // Children are searched again under the same group text.
                        var newGroup = new GroupListItemModel { Text = group.Text, Items = item.Items };
                        AddGroup(sender, newGroup, searchElementsGroups, searchText, prefix, subViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one element whose whole path contains searchText, case-insensitively. subListItem
        /// becomes the element's Item.
        /// </summary>
        public static void AddSearchElement(BaseViewModel sender, string groupText, string elementText, SearchedElementsGroup searchElementsGroups, string searchText, string prefix = null, BaseViewModel subViewModel = null, object subListItem = null)
        {
            var searchedElementTextWithGroup = $"{groupText} -> {elementText}";
            var messageWithPrefix = string.IsNullOrEmpty(prefix) ? searchedElementTextWithGroup : $"{prefix} -> {searchedElementTextWithGroup}";

            if (messageWithPrefix.ToLower().Contains(searchText.ToLower()))
            {
                searchElementsGroups.SearchedElements.Add(new SearchedElement
                {
                    Item = subListItem,
                    Message = messageWithPrefix,
                    ViewModel = sender,
                    SubViewModel = subViewModel
                });
            }
        }
    }
}
