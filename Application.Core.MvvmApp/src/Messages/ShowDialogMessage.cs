using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Application.Core.MvvmApp.ViewModels;

namespace Application.Core.MvvmApp.Messages
{
    /// <summary>
    /// Asks a dialog host to show a dialog view. DialogHost is the view model owning the host;
    /// null means the main window.
    /// </summary>
    public class ShowDialogMessage : MvxMessage
    {
        public IMvxView DialogModel { get; }

        public MvxViewModel DialogHost { get; }

        public IDialogWindow DialogContext { get; }

        public ShowDialogMessage(object sender, IMvxView dialogModel, MvxViewModel dialogHost, IDialogWindow dialogContext) : base(sender)
        {
            DialogModel = dialogModel;
            DialogHost = dialogHost;
            DialogContext = dialogContext;
        }
    }
}
