using Application.Core.MvvmApp.Models.MenuModels;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    public class LeftMenuSelectMessage : MvxMessage
    {
        public MenuItemType MenuItemToSelect { get; set; }
        public object ListItemToSelect { get; set; }
        
        /// <summary>
        /// Only the menu item is set here, so ListItemToSelect stays null.
        /// </summary>
        public LeftMenuSelectMessage(object sender, MenuItemType menuItem) : base(sender)
        {
            MenuItemToSelect = menuItem;
        }
        
        /// <summary>
        /// Chains to the menu-only form, then also names a list item to select inside that menu.
        /// </summary>
        public LeftMenuSelectMessage(object sender, MenuItemType menuItem, object listItem) : this(sender, menuItem)
        {
            ListItemToSelect = listItem;
        }
    }
}
