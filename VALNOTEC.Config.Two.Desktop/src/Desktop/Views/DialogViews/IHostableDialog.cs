using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Desktop.Views.DialogViews
{
    /// <summary>
    /// Describes a window, to which another windows can be attached.
    /// </summary>
    public interface IHostableDialog
    {
        /// <summary>
        /// Typed as the MvvmCross base so any view model can be assigned.
        /// </summary>
        MvxViewModel HostingModel
        {
            get;
            set;
        }
    }
}
