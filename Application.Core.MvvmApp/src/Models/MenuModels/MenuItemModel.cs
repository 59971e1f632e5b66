namespace Application.Core.MvvmApp.Models.MenuModels
{
    /// <summary>
    /// A menu entry with an icon; Shortcut is the key combination shown beside it.
    /// </summary>
    public class MenuItemModel : MenuItemBaseModel
    {
        public string IconName { get; set; }

        public string Shortcut { get; set; }
    }
}
