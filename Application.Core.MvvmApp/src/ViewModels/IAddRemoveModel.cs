namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// A list view model whose view restores the selection after items are added or removed.
    /// </summary>
    public interface IAddRemoveModel
    {
        /// <summary>
        /// Index of the item to select again after the change.
        /// </summary>
        int SavedIndex { get; }

        bool RemovedItem { get; set; }

        bool AddedItem { get; set; }

        bool IsMultiList { get; }

        void ChangeSelectedItem(BaseViewModel viewModel);
    }
}
