namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// A list view model that can select one of its items on request.
    /// </summary>
    public interface IListItemSelector
    {
        void SelectListItem(object item);
    }
}
