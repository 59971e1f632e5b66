using Application.Core.MvvmApp.Messages;
using MaterialDesignThemes.Wpf;
using MvvmCross;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using VALNOTEC.Config.Two.Core.Attributes;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// A window of its own (the presenter shows it through ShowWindowMessage) for a TViewModel,
    /// with a DialogHost in which the dialogs aimed at this window open.
    /// </summary>
    [Window]
    public class MvxWindowHost<TViewModel> : MvxWindow
        where TViewModel : class, IMvxViewModel
    {
        protected readonly IMvxMessenger _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

        public DialogHost DialogHost { get; set; }
    }
}
