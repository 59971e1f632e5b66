using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using VALNOTEC.Config.Two.Core.Attributes;

namespace VALNOTEC.Config.Two.Desktop.Views.DialogViews
{
    /// <summary>
    /// A dialog view; its hosting model is that of its dialog view model (a window of its own,
    /// or null for the main window).
    /// </summary>
    [Dialog]
    public class HostableDialogView : MvxWpfView, IHostableDialog
    {
        public MvxViewModel HostingModel
        {
            get => DataContext?.GetType().GetProperty(nameof(HostingModel))?.GetValue(DataContext) as MvxViewModel;
            set => DataContext?.GetType().GetProperty(nameof(HostingModel))?.SetValue(DataContext, value);
        }
    }
}
