namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A check box row of a list whose rows can be reordered.
    /// </summary>
    public class MovableCheckableListItemModel : CheckableListItemModel
    {
    }
}
