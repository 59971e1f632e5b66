namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// A view model that shows one of its child view models as the selected tab.
    /// </summary>
    public interface ITabViewModel
    {
        BaseViewModel SelectedTab { get; set; }
    }
}
