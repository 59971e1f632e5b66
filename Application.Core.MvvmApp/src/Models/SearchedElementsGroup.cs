using System.Collections.Generic;

namespace Application.Core.MvvmApp.Models
{
    /// <summary>
    /// The search hits of one page under the page's header.
    /// </summary>
    public class SearchedElementsGroup
    {
        public string Header { get; set; }

        public List<SearchedElement> SearchedElements { get; set; } = new List<SearchedElement>();
    }
}
