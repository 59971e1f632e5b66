using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Application.Core.MvvmApp.Messages
{
    /// <summary>
    /// Asks the dialog host to close the views bound to DialogModel. DialogHost is the view model
    /// owning the host; null means the main window.
    /// </summary>
    public class CloseDialogMessage : MvxMessage
    {
        public IMvxViewModel DialogModel { get; }

        public MvxViewModel DialogHost { get; }

        public CloseDialogMessage(object sender, IMvxViewModel dialogModel, MvxViewModel dialogHost) : base(sender)
        {
            DialogModel = dialogModel;
            DialogHost = dialogHost;
        }
    }
}
