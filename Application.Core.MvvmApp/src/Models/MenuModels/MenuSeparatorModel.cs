namespace Application.Core.MvvmApp.Models.MenuModels
{
    /// <summary>
    /// A line between groups of menu entries.
    /// </summary>
    public class MenuSeparatorModel : MenuItemBaseModel
    {
    }
}
