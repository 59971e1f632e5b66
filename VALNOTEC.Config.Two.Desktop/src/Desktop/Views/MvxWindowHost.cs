/*
 * Keeps a per-window stack of dialog views fed by ShowDialogMessage and CloseDialogMessage. A
 * message is handled only when its DialogHost is this window's DataContext, so several windows can
 * share the messenger. After every change the host closes and the newest remaining dialog reopens.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MaterialDesignThemes.Wpf;
using MvvmCross;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Application.Core.MvvmApp.Messages;
using VALNOTEC.Config.Two.Core.Attributes;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// A window of its own with its own dialog stack: dialogs whose hosting model is this window's
    /// view model open in its DialogHost, the last opened on top; closing the top one shows the one
    /// below again.
    /// </summary>
    [Window]
    public class MvxWindowHost<TViewModel> : MvxWindow
        where TViewModel : class, IMvxViewModel
    {
        protected IMvxMessenger _messenger;

        private readonly List<IMvxView> _dialogs = new List<IMvxView>();

        public MvxWindowHost()
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // Strong references keep both handlers alive for the window's lifetime; the Closed
            // handler disposes the two tokens to unsubscribe.
            var tokens = new[]
            {
                _messenger.SubscribeOnMainThread<ShowDialogMessage>(ShowDialog, MvxReference.Strong),
                _messenger.SubscribeOnMainThread<CloseDialogMessage>(CloseDialog, MvxReference.Strong)
            };
            Closed += (s, e) =>
            {
                foreach (var token in tokens)
                {
                    token.Dispose();
                }
            };
        }

        public DialogHost DialogHost { get; set; }

        private void ShowDialog(ShowDialogMessage message)
        {
            if (message.DialogHost == null || !ReferenceEquals(message.DialogHost, DataContext))
            {
                return;
            }

            _dialogs.Add(message.DialogModel);
            ShowTopDialog();
        }

        private void CloseDialog(CloseDialogMessage message)
        {
            if (message.DialogHost == null || !ReferenceEquals(message.DialogHost, DataContext))
            {
                return;
            }

            // Matches on each view's ViewModel rather than the view and removes every entry for
            // that model, so a dialog pushed twice disappears in one close.
            _dialogs.RemoveAll(dialog => dialog.ViewModel == message.DialogModel);
            ShowTopDialog();
        }

        private void ShowTopDialog()
        {
            // Closing first lets the newest dialog replace whatever is shown; with an empty stack
            // the host just stays closed.
            DialogHost.IsOpen = false;
            if (_dialogs.Count > 0)
            {
                DialogHost.ShowDialog(_dialogs.Last());
            }
        }
    }
}
