using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;

namespace Application.Core.MvvmApp.Models
{
    /// <summary>
    /// A field that failed its rule during validation, with the path of its group and the view
    /// model that shows it.
    /// </summary>
    public class WrongFieldModel
    {
        public ListItemModel Field { get; set; }

        public string GroupName { get; set; }

        public BaseViewModel ViewModel { get; set; }
    }
}
