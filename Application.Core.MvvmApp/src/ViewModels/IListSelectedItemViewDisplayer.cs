namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// A list view model that shows the view of its selected item beside the list.
    /// </summary>
    public interface IListSelectedItemViewDisplayer
    {
        BaseViewModel SelectedItem { get; set; }
    }
}
