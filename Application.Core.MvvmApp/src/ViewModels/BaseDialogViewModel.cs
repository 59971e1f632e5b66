using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Application.Core.MvvmApp.Messages;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Base of the dialogs that return no value. CloseCommand asks the dialog host to close the
    /// view and closes the view model through the navigation service.
    /// </summary>
    public abstract class BaseDialogViewModel : BaseViewModel, IDialogWindow
    {
        private bool _staysOnTop;

        /// <summary>
        /// Cancels the work the dialog started. Subclasses create it when the work begins.
        /// </summary>
        public CancellationTokenSource TokenSource { get; set; }

        /// <summary>
        /// The view model whose own dialog host shows this dialog; null means the main window.
        /// </summary>
        public MvxViewModel HostingModel { get; set; }

        /// <summary>
        /// While a dialog that stays on top is open, the main window shows no other dialog.
        /// </summary>
        public bool StaysOnTop
        {
            get => _staysOnTop;
            set => SetProperty(ref _staysOnTop, value);
        }

        protected BaseDialogViewModel()
        {
        }

        protected BaseDialogViewModel(IMvxNavigationService navigationService, IMvxMessenger messenger)
            : base(navigationService, messenger)
        {
        }

        /// <summary>
        /// Asks the dialog host to close the view, then closes the view model.
        /// </summary>
        public override async Task CloseCommand()
        {
            _messenger.Publish(new CloseDialogMessage(this, this, HostingModel));
            await base.CloseCommand();
        }
    }
}
