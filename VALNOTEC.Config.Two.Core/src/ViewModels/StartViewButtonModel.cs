using System;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// A button of the start view. RightMenuModel is the view model type (or an interface of it)
    /// of the right-menu item the button opens.
    /// </summary>
    public class StartViewButtonModel
    {
        public Type RightMenuModel { get; set; }

        public string IconName { get; set; }

        public string Text { get; set; }
    }
}
