using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.Utils;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Dialog showing a list of progress steps with cancel, retry and connection-settings actions.
    /// While it is open, saving connection settings reruns RetryAction.
    /// </summary>
    public class ProgressDialogViewModel : BaseDialogViewModel
    {
        private int _progress;
        private UniversalValue _currentStep;
        private IList<ProgressStep> _steps;
        private string _cancelText;
        private bool _cannotCancel;
        private bool _showRetry;
        private string _errorText;
        private bool _displayConnectionButton;
        private int? _mode;

        private MvxSubscriptionToken _connectionSettingsToken;

        public int Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        public UniversalValue CurrentStep
        {
            get => _currentStep;
            set
            {
                // Marking the step inside Steps changes how Steps and IsIndeterminate display, so
                // both are raised again. Steps must already be set.
                SetProperty(ref _currentStep, value);
                Steps.SetCurrentStep(value);
                RaisePropertyChanged(() => Steps);
                RaisePropertyChanged(()=>IsIndeterminate);
            }
        }

        /// <summary>
        /// Indeterminate only while the current step's parameter is true and no error is shown, so
        /// an error always switches the bar back to determinate.
        /// </summary>
        public bool IsIndeterminate => (CurrentStep != null && CurrentStep.ParamAsBool) && string.IsNullOrEmpty(ErrorText);

        public IList<ProgressStep> Steps
        {
            get => _steps;
            set => SetProperty(ref _steps, value);
        }

        public string CancelText
        {
            get => _cancelText;
            set => SetProperty(ref _cancelText, value);
        }

        public bool CannotCancel
        {
            get => _cannotCancel;
            set => SetProperty(ref _cannotCancel, value);
        }

        public bool ShowRetry
        {
            get => _showRetry;
            set => SetProperty(ref _showRetry, value);
        }

        public string ErrorText
        {
            get => _errorText;
            set
            {
                // IsIndeterminate reads ErrorText, so it is raised on every change here.
                SetProperty(ref _errorText, value);
                RaisePropertyChanged(() => IsIndeterminate);
            }
        }

        public bool DisplayConnectionButton
        {
            get => _displayConnectionButton;
            set => SetProperty(ref _displayConnectionButton, value);
        }

        public int? Mode
        {
            get => _mode;
            set => SetProperty(ref _mode, value);
        }

        public Action RetryAction { get; set; }

        public event Action OnClosed;

        public bool IsWorking { get; set; }

        public override Task Initialize()
        {
            var task = base.Initialize();

            // The token is kept in a field because MvvmCross messenger subscriptions are weak by
            // default and can be lost without a held token. It is also needed to unsubscribe on
            // close.
            _connectionSettingsToken = _messenger.SubscribeOnMainThread<ConnectionSettingsSavedMessage>(ConnectionSettingsSaved);

            return task;
        }

        public void SetVisibilityForDevice(IDevice device)
        {
            foreach (var step in Steps)
            {
                step.SetVisibilityForDevice(device);
            }
        }

        /// <summary>
        /// A retry happens only when both steps and a retry action exist.
        /// </summary>
        private void ConnectionSettingsSaved(ConnectionSettingsSavedMessage obj)
        {
            if (Steps != null && RetryAction != null)
            {
                RetryCommand();
            }
        }

        public override Task CloseCommand()
        {
            // Unsubscribing first stops a later settings save from retrying a dialog that is
            // already closed.
            _messenger.Unsubscribe<ConnectionSettingsSavedMessage>(_connectionSettingsToken);

            return base.CloseCommand();
        }

        /// <summary>
        /// Cancellation is signalled at once. While IsWorking is true the dialog stays open and
        /// closing is left to the running work. An idle dialog closes here, and OnClosed fires only
        /// after closing finishes.
        /// </summary>
        public async void CancelCommand()
        {
            ShowRetry = false;
            TokenSource?.Cancel();

            if (!IsWorking)
            {
                await CloseCommand();
                OnClosed?.Invoke();
            }
        }

        public void RetryCommand()
        {
            // Reset runs before the action so a retry starts from the first step with no error
            // text.
            Reset();

            RetryAction?.Invoke();
        }

        /// <summary>
        /// Steps must hold at least one step, because First() throws InvalidOperationException on
        /// an empty list. Passing null as the device clears each step's device-specific visibility.
        /// </summary>
        public void Reset()
        {
            ErrorText = string.Empty;
            DisplayConnectionButton = false;

            foreach (var step in Steps)
            {
                step.IsCurrent = false;
                step.IsDone = false;
                step.IsFailed = false;
                step.SetVisibilityForDevice(null);
            }

            Steps.First().IsCurrent = true;

            Progress = 0;
        }

        public void DisplayErrorInfo(string message, bool displayConnection = true)
        {
            ErrorText = message;
            DisplayConnectionButton = displayConnection;
        }

        public async void ShowConnectionSettingsCommand()
        {
            _messenger.Publish(new DoEventsMessage(this));
            // The resolved view model must derive from BaseDialogViewModel, or this cast throws
            // InvalidCastException.
            var dialogViewModel = (BaseDialogViewModel) Mvx.IoCProvider.Resolve<IConnectionSettingsViewModel>();
            await _navigationService.Navigate(dialogViewModel);
        }

        public void SkipStep(UniversalValue stepType)
        {
            // An unknown type is ignored. SingleOrDefault throws if two steps share the type.
            var step = Steps.SingleOrDefault(e => e.Type == stepType);

            if (step == null)
            {
                return;
            }

            step.IsEnable = false;
        }
    }
}
