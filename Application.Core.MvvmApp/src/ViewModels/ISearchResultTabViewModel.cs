namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// A tab view model whose search hits are reached by selecting MainModel in the menu and then
    /// TabModel as its tab.
    /// </summary>
    public interface ISearchResultTabViewModel
    {
        BaseViewModel MainModel { get; set; }

        BaseViewModel TabModel { get; }
    }
}
