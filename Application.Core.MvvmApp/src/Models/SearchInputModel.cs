using System.Collections.Generic;

namespace Application.Core.MvvmApp.Models
{
    /// <summary>
    /// What the search view opens with: the pattern and the groups found for it.
    /// </summary>
    public class SearchInputModel
    {
        public string Pattern { get; set; }

        public List<SearchedElementsGroup> SearchedElementsGroups { get; set; }
    }
}
