namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A heading row with the rows under it in Items.
    /// </summary>
    public class HeaderListItemModel : ListItemModel
    {
    }
}
