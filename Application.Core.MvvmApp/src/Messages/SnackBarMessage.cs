using MvvmCross.Plugin.Messenger;
using Application.Core.Models;

namespace Application.Core.MvvmApp.Messages
{
    /// <summary>
    /// Shows a short notice in the main window's snack bar.
    /// </summary>
    public class SnackBarMessage : MvxMessage
    {
        public SnackBarMessageModel SnackBarMessageModel { get; }

        public SnackBarMessage(object sender, SnackBarMessageModel snackBarMessageModel) : base(sender)
        {
            SnackBarMessageModel = snackBarMessageModel;
        }
    }
}
