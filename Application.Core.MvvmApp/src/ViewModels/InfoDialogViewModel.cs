using System.Threading.Tasks;
using MvvmCross;
using Application.Core.MvvmApp.Messages;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Message dialog shown as an error, an alert or a success, with an optional button that
    /// opens the connection settings.
    /// </summary>
    public class InfoDialogViewModel : BaseDialogViewModel
    {
        private string _infoMessage;
        private bool _isError;
        private bool _isAlert;
        private bool _isOk;
        private bool _displayConnectionButton;

        public string InfoMessage
        {
            get => _infoMessage;
            set => SetProperty(ref _infoMessage, value);
        }

        public bool IsError
        {
            get => _isError;
            set => SetProperty(ref _isError, value);
        }

        public bool IsAlert
        {
            get => _isAlert;
            set => SetProperty(ref _isAlert, value);
        }

        public bool IsOk
        {
            get => _isOk;
            set => SetProperty(ref _isOk, value);
        }

        public bool DisplayConnectionButton
        {
            get => _displayConnectionButton;
            set => SetProperty(ref _displayConnectionButton, value);
        }

        public async void OkCommand()
        {
            await CloseCommand();
        }

        /// <summary>
        /// Closes this dialog and opens the connection settings dialog.
        /// </summary>
        public async void ShowConnectionSettingsCommand()
        {
            _messenger.Publish(new DoEventsMessage(this));
            await CloseCommand();
            var dialogViewModel = (BaseDialogViewModel)Mvx.IoCProvider.Resolve<IConnectionSettingsViewModel>();
            await _navigationService.Navigate(dialogViewModel);
        }
    }
}
