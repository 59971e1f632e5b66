/*
 * Drives a dialog that listens on the configuration link for one wireless device frame at a time,
 * checks it and collects the accepted devices for the caller. Initialize subscribes to
 * connection-settings saves, creates the result list, resets the progress state and starts a
 * background listener. Reset must run before StartListening because it replaces the
 * CancellationTokenSource whose token the listener uses. TryDetectWirelessDevice turns each kind
 * of failure into an error message with a retry option. A detected frame is rejected if its device
 * is unknown, unsupported or already registered; otherwise it is given a free slot number. Retry,
 * a settings save and Cancel restart or end this cycle, and the dialog returns the accepted
 * frames, or null when there are none.
 */
using Application.Core.DataContext;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Exceptions;
using Application.Core.Factories;
using Application.Core.Interfaces.SerialPort;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Models.ZonesAndDevices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// The int parameter is not read; Prepare only resets the state.
    /// </summary>
    public class DetectWirelessDeviceDialogViewModel : BaseDialogViewModel<int, List<KeeloqFrameSBase>>
    {
        private uint _serialNumber;
        public uint SerialNumber { get => _serialNumber; set => SetProperty(ref _serialNumber, value); }

        private string _deviceInfo;
        public string DeviceInfo { get => _deviceInfo; set => SetProperty(ref _deviceInfo, value); }

        private UniversalValue _currentStep;
        public UniversalValue CurrentStep
        {
            get => _currentStep;
            // The step items change in place rather than the list being replaced, so a change
            // notification for Steps is raised by hand.
            set
            {
                _currentStep = value;
                Steps.SetCurrentStep(value);
                RaisePropertyChanged(() => Steps);
            }
        }

        private IList<ProgressStep> _steps;
        public IList<ProgressStep> Steps { get => _steps; set => SetProperty(ref _steps, value); }

        private bool _isDetected;
        public bool IsDetected { get => _isDetected; set => SetProperty(ref _isDetected, value); }

        private bool _isDetecting;
        public bool IsDetecting { get => _isDetecting; set => SetProperty(ref _isDetecting, value); }

        private bool _isCorrectDeviceType;
        public bool IsCorrectDeviceType { get => _isCorrectDeviceType; set => SetProperty(ref _isCorrectDeviceType, value); }

        private string _errorText;
        public string ErrorText { get => _errorText; set => SetProperty(ref _errorText, value); }

        /// <summary>
        /// Must be assigned before listening starts; DetectWirelessDevice calls it for every known
        /// device, passing true as the second argument.
        /// </summary>
        public Func<WirelessDevice, bool, ValidateDeviceTypeResult> IsCorrectWirelessDeviceType { get; set; }

        private bool _displayConnectionButton;
        public bool DisplayConnectionButton { get => _displayConnectionButton; set => SetProperty(ref _displayConnectionButton, value); }

        private DateTime LastDataTime { get; set; }

        /// <summary>
        /// Set by CancelCommand so that the catch-all branch in TryDetectWirelessDevice shows no
        /// error while a cancel is under way.
        /// </summary>
        private bool _isAwaitingCancel;
        public bool IsAwaitingCancel { get => _isAwaitingCancel; set => SetProperty(ref _isAwaitingCancel, value); }

        private bool _showRetry;
        public bool ShowRetry
        {
            get => _showRetry;
            set
            {
                SetProperty(ref _showRetry, value);
                RaisePropertyChanged(() => RetryText);
            }
        }
        /// <summary>
        /// Has no notification of its own and is re-announced only from the ShowRetry setter, so
        /// IsDetected has to be set before ShowRetry for the new text to appear.
        /// </summary>
        public string RetryText => IsDetected ? Resource.DetectNextDevice : Resource.Retry;

        private KeeloqFrameSBase _keelogFrameS;
        /// <summary>
        /// Accumulates accepted frames across retries; it is created once in Initialize and Reset
        /// never clears it.
        /// </summary>
        private List<KeeloqFrameSBase> _detectedDevices;
        private readonly IConnectionService _connectionService;
        private readonly IInputService _inputService;
        private readonly IWirelessDeviceService _wirelessDeviceService;
        private readonly IRemoteControllerService _remoteControllerService;
        private readonly ISmartTagService _smartTagService;
        private readonly IDataContext _context;
        private readonly ISerialPortChecker _serialPortChecker;
        private MvxSubscriptionToken _connectionSettingsToken;

        public DetectWirelessDeviceDialogViewModel(
            IConnectionService connectionService, IInputService inputService, IWirelessDeviceService wirelessDeviceService,
            IDataContext context, ISerialPortChecker serialPortChecker, IRemoteControllerService remoteControllerService,
            ISmartTagService smartTagService)
        {
            _connectionService = connectionService;
            _inputService = inputService;
            _wirelessDeviceService = wirelessDeviceService;
            _context = context;
            _serialPortChecker = serialPortChecker;
            _remoteControllerService = remoteControllerService;
            _smartTagService = smartTagService;

            Title = Resource.DetectDevice;
        }

        private void ConnectionSettingsSaved(ConnectionSettingsSavedMessage obj)
        {
            // Steps is null until Reset has run, so a save that arrives before initialization does
            // not start listening.
            if (Steps != null)
            {
                RetryCommand();
            }
        }

        public override Task CloseCommand()
        {
            // Dropping the subscription stops a later settings save from restarting the listener
            // on a closed dialog.
            _messenger.Unsubscribe<ConnectionSettingsSavedMessage>(_connectionSettingsToken);
            return base.CloseCommand();
        }

        public override Task Initialize()
        {
            base.Initialize();

            _connectionSettingsToken = _messenger.SubscribeOnMainThread<ConnectionSettingsSavedMessage>(ConnectionSettingsSaved);
            _detectedDevices = new List<KeeloqFrameSBase>();
            Reset();
            return StartListening();
        }

        /// <summary>
        /// Puts the dialog back into the listening state, with a fresh step list, a new token
        /// source and no error text.
        /// </summary>
        private void Reset()
        {
            _keelogFrameS = null;
            IsDetected = false;
            IsCorrectDeviceType = false;
            IsAwaitingCancel = false;

            // The pairing steps are rebuilt and every flag cleared, then only the first step is
            // marked current, because DisplayErrorInfo needs a current step to mark as failed.
            Steps = _connectionService.GetConnectionSteps(ConnectionTaskType.WirelessPairing, null).ToProgressSteps();
            foreach (var step in Steps)
            {
                step.IsCurrent = false;
                step.IsDone = false;
                step.IsFailed = false;
            }
            Steps.First().IsCurrent = true;

            LastDataTime = DateTime.Now;
            // Cancelling the old source first makes a listener left over from an earlier run stop
            // before the new one starts.
            TokenSource?.Cancel();
            TokenSource = new CancellationTokenSource();

            ErrorText = string.Empty;
            DisplayConnectionButton = false;
            IsDetecting = true;
            ShowRetry = false;
        }

        private async Task StartListening()
        {
            // When the port is busy, only an info dialog is shown and nothing listens until the
            // user retries.
            if ( _serialPortChecker.IsConfigurationPortInUse )
            {
                await DialogAssistant.ShowInfoDialog(
                    _navigationService, null, Resource.DeviceIsOccupied, Resource.DetectionOfDevice, false, true);
                IsDetecting = false;
                ShowRetry = true;
            }
            else
            {
                // Runs on the thread pool so the blocking wait for a frame does not hold the UI
                // thread.
                await Task.Run(async () => 
                {
                    await TryDetectWirelessDevice(TokenSource.Token);
                }, TokenSource.Token);
            }
        }

        private void DisplayErrorInfo(string message, bool displayConnection = true)
        {
            ErrorText = message;
            DisplayConnectionButton = displayConnection;
            IsDetecting = false;
            IsDetected = false;
            ShowRetry = true;

            // First throws InvalidOperationException when no step is current; Reset guarantees one
            // at the start.
            Steps.First(s => s.IsCurrent).IsFailed = true;
        }

        public async void ShowConnectionSettingsCommand()
        {
            // When the settings are later saved, the subscribed ConnectionSettingsSaved handler
            // restarts listening.
            _messenger.Publish(new DoEventsMessage(this));
            var viewModel = (BaseDialogViewModel)Mvx.IoCProvider.Resolve<IConnectionSettingsViewModel>();
            await _navigationService.Navigate(viewModel);
        }

        /// <summary>
        /// Returns true whenever DetectWirelessDevice returns normally, even if no frame came or
        /// the device was rejected, and false after any handled exception. Cancellation closes the
        /// dialog with the devices gathered so far. Every other branch shows its message only when
        /// the token was not cancelled, so a cancel in progress shows no error.
        /// </summary>
        public async Task<bool> TryDetectWirelessDevice(CancellationToken token)
        {
            try
            {
                DetectWirelessDevice(token);
                return true;
            }
            catch (OperationCanceledException)
            {
                await CloseDialog();
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.OperationWasCancelled)));
            }
            catch (TimeoutException ex)
            {
                if (!token.IsCancellationRequested)
                {
                    _logger.Error($"Connection lost {ex}");
                    DisplayErrorInfo(Resource.ConnectionLost);
                }
            }
            catch (Exception ex) when (ex is ConnectionException || ex.InnerException is ConnectionException)
            {
                if (!token.IsCancellationRequested)
                {
                    _logger.Error($"Connection failed {ex}");
                    DisplayErrorInfo(Resource.ConnectionFailed);
                }
            }
            catch (WirelessDeviceException ex)
            {
                if (!token.IsCancellationRequested)
                {
                    _logger.Error($"Error detecting wireless device {ex}");
                    DisplayErrorInfo(ex.Message);
                }
            }
            catch (MissingFieldException ex)
            {
                if (!token.IsCancellationRequested)
                {
                    _logger.Error($"No more place for device of that type {ex}");
                    DisplayErrorInfo(ex.Message);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                if (!token.IsCancellationRequested)
                {
                    _logger.Error($"Unauthorized access {ex}");
                    DisplayErrorInfo(Resource.UnauthorizedAccess);
                }
            }
            catch (NotSupportedDeviceException ex)
            {
                if (!token.IsCancellationRequested)
                {
                    _logger.Error($"Device is not supported {ex}");
                    DisplayErrorInfo(Resource.DeviceIsNotSupported);
                }
            }
            catch (Exception ex)
            {
                if (!token.IsCancellationRequested && !IsAwaitingCancel)
                {
                    _logger.Error($"Connection failed {ex}");
                    DisplayErrorInfo(Resource.ConnectionFailed);
                }
            }

            return false;
        }

        /// <summary>
        /// Blocks inside GetWirelessDeviceSerialNumber until a frame arrives or an exception ends
        /// the wait, and moves the progress display through UpdateStepNumber as it goes.
        /// </summary>
        private void DetectWirelessDevice(CancellationToken token)
        {
            _keelogFrameS = _connectionService.GetWirelessDeviceSerialNumber(
                new ConnectionInputModel
                {
                    Token = token,
                    ConnectionFeedback = new ConnectionFeedbackModel
                    {
                        UpdateStepNumber = (number) => { CurrentStep = number; },
                        ReceivedMessageFromDevice = () => { }
                    }
                });

            // Checked after the call so that a frame arriving just as Cancel fires is dropped and
            // the OperationCanceledException branch closes the dialog.
            token.ThrowIfCancellationRequested();

            if (_keelogFrameS is null)
            {
                // A null frame leaves the dialog in the detecting state with no error.
                return;
            }

            SerialNumber = _keelogFrameS.SerialNumber;
            IsDetected = true;
            IsDetecting = false;
            // ShowRetry is set after IsDetected, so RetryText switches to the detect-next-device
            // text.
            ShowRetry = true;

            var wirelessDevice = _wirelessDeviceService.GetDeviceInstance(SerialNumber, _keelogFrameS.Sync, _keelogFrameS.ReSync);

            // An unknown device shows an error, but IsCorrectDeviceType stays false, so the frame
            // is not added.
            if (wirelessDevice is null)
            {
                ErrorText = Resource.UnknownDevice;
                return;
            }

            DeviceInfo = Resource.Detected + " " + SerialNumber.WirelessDeviceSerialNumberToString(false) + ": " + wirelessDevice.NameShortcut + " " + wirelessDevice.Name;

            var isDeviceTypeSupported = IsCorrectWirelessDeviceType(wirelessDevice, true);

            if (isDeviceTypeSupported.DeviceIsSupported)
            {
                // Duplicates are matched by serial number against both the frames accepted in this
                // dialog and the devices already in the data context.
                if (_detectedDevices.Any(dd => dd.SerialNumber == _keelogFrameS.SerialNumber)
                    || _context.ObservableDevice.AllWirelessDevices.Any(wd => wd.SerialNumber == _keelogFrameS.SerialNumber))
                {
                    ErrorText = Resource.WirelessDeviceWithThisSerialNumberAlreadyExists;
                    return;
                }

                // Each device type draws its number from a different pool: a free wireless line id
                // for the module-like types, the first free index for smart tags or for RF control
                // modules. Any other type keeps its existing Number.
                switch (wirelessDevice.Type)
                {
                    case WirelessDeviceType.RemoteControl:
                    case WirelessDeviceType.MGD:
                    case WirelessDeviceType.OutputModule:
                    case WirelessDeviceType.InputModule:
                    case WirelessDeviceType.LocalExpansionModule:
                    case WirelessDeviceType.TelephoneStsModule:
                        wirelessDevice.Number = _inputService.GetAvailableWirelessLineId();
                        break;

                    case WirelessDeviceType.SmartTag:
                        wirelessDevice.Number = _smartTagService.GetFirstIndex();
                        break;

                    case WirelessDeviceType.RFControlModule:
                        if(wirelessDevice.RadioType == RadioType.F433 )
                        {
                            // For F433 RF control modules, the sync counter is reset to zero
                            // before the number is assigned.
                            wirelessDevice.KeeloqCounter.Sync = 0;
                        }
                        wirelessDevice.Number = _remoteControllerService.GetFirstIndex();
                        break;

                    default:
                        break;
                }

                IsCorrectDeviceType = true;
                // Only frames that pass every check reach the list that is returned to the caller.
                _detectedDevices.Add(_keelogFrameS);

            }
            else
            {
                ErrorText = isDeviceTypeSupported.ErrorMessage;
            }
        }

        public override void Prepare(int parameter)
        {
            Reset();
        }

        private async Task CloseDialog()
        {
            // Closing with null rather than an empty list tells the caller that nothing was added.
            if (!_detectedDevices.Any())
            {
                await CloseCommand(null);
            }
            else
            {
                await CloseCommand(_detectedDevices);
            }
        }

        public async void CancelCommand()
        {
            IsAwaitingCancel = true;

            if (IsDetecting)
            {
                // The continuations run whether the delay completes or is cancelled, so the token
                // is always cancelled, followed by a two-second sleep on a pool thread before the
                // dialog closes.
                await Task.Delay(1000, TokenSource.Token)
                    .ContinueWith((t) => TokenSource?.Cancel())
                    .ContinueWith((t) => Thread.Sleep(2000));
            }

            await CloseDialog();
        }

        public async void RetryCommand()
        {
            // Reset cancels the running listener and starts with new steps, while devices that
            // were already accepted stay in the list.
            Reset();
            await StartListening();
        }

        public async void AddCommand()
        {
            // Unlike CloseDialog, this always returns the list, even when it is empty.
            await CloseCommand(_detectedDevices);
        }
    }
}
