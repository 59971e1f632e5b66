using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Application.Core.MvvmApp.Messages;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Base of the dialogs that take a parameter and return a result. CloseCommand(result)
    /// completes the caller's Navigate task with the result; CloseCommand() completes it with the
    /// default value of TResult.
    /// </summary>
    public abstract class BaseDialogViewModel<TParameter, TResult> : BaseViewModel<TParameter, TResult>, IDialogWindow
    {
        private bool _staysOnTop;

        public CancellationTokenSource TokenSource { get; set; }

        /// <summary>
        /// The view model whose own dialog host shows this dialog; null means the main window.
        /// </summary>
        public MvxViewModel HostingModel { get; set; }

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

        public virtual Task CloseCommand()
        {
            return CloseCommand(default(TResult));
        }

        public async Task CloseCommand(TResult result)
        {
            _messenger.Publish(new CloseDialogMessage(this, this, HostingModel));
            await _navigationService.Close(this, result);
        }
    }
}
