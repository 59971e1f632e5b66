namespace Application.Core.MvvmApp.Models.ListModels.Checkable
{
    /// <summary>
    /// A check box row that toggles when the whole row is touched.
    /// </summary>
    public class TouchCheckableListItemModel : CheckableListItemModel
    {
    }
}
