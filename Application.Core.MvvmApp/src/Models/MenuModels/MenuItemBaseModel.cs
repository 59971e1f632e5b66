using MvvmCross.ViewModels;
using Application.Core.MvvmApp.ViewModels;

namespace Application.Core.MvvmApp.Models.MenuModels
{
    /// <summary>
    /// Base of the entries of the left and right menus. Content is the page the entry opens.
    /// </summary>
    public class MenuItemBaseModel : MvxNotifyPropertyChanged
    {
        private bool _isEnabled = true;

        public MenuItemType Type { get; set; }

        public BaseViewModel Content { get; set; }

        /// <summary>
        /// Hidden when the configuration was opened with installer rights.
        /// </summary>
        public bool HiddenForInstaller { get; set; }

        /// <summary>
        /// Hidden while the start view is shown.
        /// </summary>
        public bool HiddenInStartView { get; set; }

        /// <summary>
        /// Disabled while the start view is shown.
        /// </summary>
        public bool DisabledInStartView { get; set; }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }
    }
}
