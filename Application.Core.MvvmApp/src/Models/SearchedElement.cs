using Application.Core.MvvmApp.ViewModels;

namespace Application.Core.MvvmApp.Models
{
    /// <summary>
    /// One search hit: the item found, the path shown for it and the view models that hold it.
    /// </summary>
    public class SearchedElement
    {
        public object Item { get; set; }

        public string Message { get; set; }

        public BaseViewModel ViewModel { get; set; }

        public BaseViewModel SubViewModel { get; set; }

        /// <summary>
        /// The text searched for, so the view can highlight it in Message.
        /// </summary>
        public string SearchPattern { get; set; }
    }
}
