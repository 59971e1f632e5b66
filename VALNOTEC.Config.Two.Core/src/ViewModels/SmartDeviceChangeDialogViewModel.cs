using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.Controllers;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Snap.ApplicationData.Sections;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.SmartDevices;
using Application.Core.Services;
using Application.Core.Utils;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.ViewModels;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Application.Core.Models;
using Application.Core.Resources;
using Application.Core.Jallanor;
using Application.Core.Jallanor.AppLayerBlocks.Srv.Rds;
using Application.Core.Jallanor.Blocks.Packets;
using Application.Core.Jallanor.Container;
using Application.Core.Jallanor.ContainerFactory;
using Application.Core.Jallanor.Containers;
using Application.Core.Jallanor.Interface;
using Application.Core.Telit.Modem;
using Application.Core.Utils.Encryption;
using MvvmCross;
using NLog;
using Exception = System.Exception;
using Application.Core.Exceptions;
namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class SmartDeviceChangeDialogViewModel : BaseCloseConnectionDialogViewModel<ConnectionTaskType, ICollection<SmartDevice>>
    {
        #region Private fields
        private UniversalValue _currentStep;
        private IList<ProgressStep> _steps;
        private bool _isDetecting;
        private string _cancelText;
        private bool _showRetry;
        private int _progress;
        private string _errorText;
        private bool _displayConnectionButton;
        private bool _isWorking;
        private readonly IDataContext _context;
        private readonly IAppConfigurationService _appConfigurationService;
        private readonly ISmartDeviceService _smartDeviceService;
        private IConnectionService _connectionService;
        private ConnectionTaskType _connectionMode;
        private bool _codeError;
        private bool _deviceTemporarilyBlocked;
        private Action RetryAction;
        private bool _caughtCancellation;
        #region OSM dialog auth
        private bool _isFirstTryOsmPassword;
        private bool _isFirstTry;
        #endregion
        private MvxSubscriptionToken _connectionSettingsToken;
        #endregion

        #region Public properties
        public UniversalValue CurrentStep { get { return _currentStep; }
            set
            {
                _currentStep = value;
                _steps.SetCurrentStep(value);
                // The steps are changed in place, so Steps and IsIndeterminate are raised by hand;
                // SetProperty would not see any change.
                IsDetecting = value == ConnectionStep.DetectingDevice;
                RaisePropertyChanged<IList<ProgressStep>>(() => Steps);
                RaisePropertyChanged(() => IsIndeterminate);
            }
        }
        public IList<ProgressStep> Steps { get { return _steps; } set { SetProperty(ref _steps, value); } }
        public bool IsDetecting { get { return _isDetecting; } set { SetProperty(ref _isDetecting, value); } }
        public string CancelText { get { return _cancelText; } set { SetProperty(ref _cancelText, value); } }
        public bool ShowRetry { get { return _showRetry; } set { SetProperty(ref _showRetry, value); } }
        public int Progress { get { return _progress; } set { SetProperty(ref _progress, value); } }
        /// <summary>
        /// IsIndeterminate depends on ErrorText, so it is raised here too.
        /// </summary>
        public string ErrorText { get { return _errorText; } set { SetProperty(ref _errorText, value); RaisePropertyChanged(() => IsIndeterminate);} }
        public bool DisplayConnectionButton { get { return _displayConnectionButton; } set { SetProperty(ref _displayConnectionButton, value); } }
        public bool IsWorking { get { return _isWorking; } set { SetProperty(ref _isWorking, value); } }
        public List<int> DevicesToRemove { get; set; }
        public SnapL_ControlPanelMode ControlMode { get; set; }
        public int ChangedDeviceId { get; private set; }
        public ICollection<SmartDevice> NewSmartDevices { get; private set; }

        /// <summary>
        /// Spins only while the current step's parameter asks for it and no error is shown; any
        /// error text stops it.
        /// </summary>
        public bool IsIndeterminate { get { return CurrentStep != null && CurrentStep.ParamAsBool && string.IsNullOrEmpty(ErrorText); } }
        #endregion

        #region Constructor
        public SmartDeviceChangeDialogViewModel(IAppConfigurationService appConfigurationService, IDataContext context, ISmartDeviceService smartDeviceService)
        {
            _appConfigurationService = appConfigurationService;
            _context = context;
            _smartDeviceService = smartDeviceService;
        }
        #endregion

        #region Private methods
        private void ConnectionSettingsSaved(ConnectionSettingsSavedMessage obj)
        {
            // Retries only after a run has built its steps and failed; before the first failure
            // RetryAction is still null, so saving settings does nothing.
            if (Steps != null && RetryAction != null)
            {
                RetryCommand();
            }
        }
        #endregion

        #region IMvxViewModel
        public override Task Initialize()
        {
            base.Initialize();
            // A strong reference keeps this handler alive after the view goes away, so it must be
            // unsubscribed in CloseCommand or it keeps firing on later saves.
            _connectionSettingsToken = _messenger.SubscribeOnMainThread<ConnectionSettingsSavedMessage>(ConnectionSettingsSaved, MvxReference.Strong);
            return ChangeSmartDevicesCommand();
        }

        public override void Prepare(ConnectionTaskType connMode)
        {
            _connectionMode = connMode;
            ControlMode = SnapL_ControlPanelMode.None;
            CancelText = Resource.Cancel1;
            // Steps is still null at this point, so only the flags and progress are reset.
            Reset();
        }

        public override Task CloseCommand()
        {
            _messenger.Unsubscribe<ConnectionSettingsSavedMessage>(_connectionSettingsToken);
            return base.CloseCommand();
        }
        #endregion

        #region Commands
        public async void CancelCommand()
        {
            ShowRetry = false;
            // Cancelling first stops the running write and closes any open password dialog, since
            // both use this token.
            TokenSource?.Cancel();
            await CloseCommand(null);
            CloseConnection();
        }

        public void RetryCommand()
        {
            // Reset restores the first-try flags, so a retry asks for codes as if it were a fresh
            // run.
            var devicesToRemove = DevicesToRemove;
            Reset();
            DevicesToRemove = devicesToRemove;
            RetryAction?.Invoke();
        }

        private void Reset()
        {
            _isFirstTryOsmPassword = true;
            _isFirstTry = true;
            _caughtCancellation = false;
            _codeError = false;
            _deviceTemporarilyBlocked = false;
            ChangedDeviceId = 0;
            IsDetecting = false;
            IsWorking = true;
            ErrorText = string.Empty;
            DisplayConnectionButton = false;
            NewSmartDevices = null;
            DevicesToRemove = null;
            if (Steps != null)
            {
                foreach (var step in Steps)
                {
                    step.IsCurrent = false;
                    step.IsDone = false;
                    step.IsFailed = false;
                }
                // Throws if Steps is empty; every run expects at least one step.
                Steps.First().IsCurrent = true;
            }
            Progress = 0;
        }

        private void DisplayErrorInfo(string message, bool displayConnection = true)
        {
            ErrorText = message;
            DisplayConnectionButton = displayConnection;
            IsWorking = false;
        }

        public async void ShowConnectionSettingsCommand()
        {
            _messenger.Publish(new DoEventsMessage(this));

            var movement = (BaseDialogViewModel)Mvx.IoCProvider.Resolve<IConnectionSettingsViewModel>();
            await _navigationService.Navigate(movement);
        }
        #endregion

        public async Task<bool> ChangeSmartDevicesCommand()
        {
            _connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            // The panel mode comes before the connection task when choosing the title; with
            // neither set, the title is left as it is.
            if (ControlMode == SnapL_ControlPanelMode.PairingMode)
                Title = Resource.PairingDevices;
            else if (ControlMode == SnapL_ControlPanelMode.ScanningMode)
                Title = Resource.UnpairingDevices;
            else if (_connectionMode == ConnectionTaskType.RemoveSmartDevice)
                Title = Resource.RemoveDevices;
            else if (_connectionMode == ConnectionTaskType.ReadSmartDevice)
                Title = Resource.ConnectionStepReadingDevices;
            _caughtCancellation = false;
            var connSteps = _connectionService.GetConnectionSteps(_connectionMode);
            // Steps are rebuilt on every run, so marks from a failed attempt are dropped.
            Steps = connSteps.ToProgressSteps();
            Steps.First().IsCurrent = true;

            ChangedDeviceId = 0;
            ShowRetry = false;
            // A new source for each run; the input model built below reads TokenSource at call
            // time, so it must be replaced before TryWriteCommand runs.
            TokenSource = new CancellationTokenSource();
            var token = TokenSource.Token;
            var result = false;
            try
            {
                await Task.Run(async () =>
                {
                    result = await TryWriteCommand();
                }, token).ContinueWith(async t =>
               {
                   // If the token is cancelled before the continuation starts, the continuation is
                   // cancelled and the await throws TaskCanceledException, which is handled below.
                   if (token.IsCancellationRequested || result)
                   {
                       ShowRetry = false;
                       await CloseCommand(NewSmartDevices);
                   }
                   else
                   {
                       // Throws if no step is current; the step that failed is the one still
                       // marked current.
                       Steps.First(s => s.IsCurrent).IsFailed = true;
                       ShowRetry = true;
                       // Stored so that both the Retry button and a settings save can start the
                       // same run again.
                       RetryAction = ChangeSmartRetryCommand;
                   }
               }, token).Unwrap();
            }
            catch (TaskCanceledException)
            {
                _caughtCancellation = true;
                ShowRetry = false;
                result = false;
                await CloseCommand(NewSmartDevices);
            }
            return result;
        }

        /// <summary>
        /// async void lets the task-returning command fit into Action for RetryAction.
        /// </summary>
        private async void ChangeSmartRetryCommand()
        {
            await ChangeSmartDevicesCommand();
        }

        private WriteMemoryInputModel GetBasicWriteMemoryInputModel()
        {
            var connectionFeedback = new ConnectionFeedbackModel
            {
                UpdateStepNumber = e => CurrentStep = e,
                ChangeProgressValue = e => Progress = e,
                ReceivedMessageFromDevice = () => { },
                GetSnapCode = async serialNumber =>
                {
                    // After a code error the stored code is skipped and the user is asked. A
                    // missing stored code also opens the dialog.
                    var code = _codeError ? null : _appConfigurationService.GetServiceOrInstallerCode(serialNumber);
                    if (code == null)
                    {
                        await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            var movement = new PasswordDialogParams {
                                SerialNumber = serialNumber.ToString(),
                                IsFirstTry = _isFirstTry,
                                DialogType = _deviceTemporarilyBlocked ? PasswordDialogType.DeviceIsBlocked : PasswordDialogType.Undefined
                            };
                            var viewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                            var result = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(viewModel, movement, null, TokenSource.Token);
                            // Closing the dialog or leaving the code empty cancels the whole run;
                            // null is then returned as the code.
                            if (result == null || result.DeviceCode == null)
                            {
                                TokenSource.Cancel();
                            }
                            else
                            {
                                code = result.DeviceCode;
                            }
                            // _isFirstTry is shared with GetOsmData, so the first dialog of either
                            // kind uses it up.
                            _isFirstTry = false;
                        }, true);
                    }
                    // Both flags cover a single request only, so the next request uses the stored
                    // code again.
                    _codeError = false;
                    _deviceTemporarilyBlocked = false;
                    return code;
                },
                GetOsmData = async ex =>
                {
                    var extraInfo = string.Empty;
                    // Exception types not listed here leave the extra info empty.
                    if (ex is ConnectionException)
                    {
                        extraInfo = Resource.ProblemWithSerialNumber;
                    }
                    else if (ex is WrongCodeException)
                    {
                        extraInfo = Resource.InvalidAccessCode;
                    }
                    else if (ex is DeviceTemporarilyBlockedException)
                    {
                        extraInfo = Resource.DeviceIsTemporarilyBlocked;
                    }

                    OsmDataModel result = null;
                    await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                    {
                        var movement = new PasswordDialogParams {
                            DialogType = PasswordDialogType.OsmLogin,
                            IsFirstTry = _isFirstTry,
                            SerialNumber = _appConfigurationService.GetOsmSerial(),
                            DeviceCode = _appConfigurationService.GetOsmDeviceCode(),
                            DeviceType = _appConfigurationService.GetOsmDeviceType()
                        };
                        var viewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                        viewModel.ExtraInfo = extraInfo;
                        var loginResult = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(viewModel, movement, null, TokenSource.Token);

                        // Closing the login cancels the run, and null is returned to the caller.
                        if (loginResult == null)
                        {
                            TokenSource.Cancel();
                        }
                        else
                        {
                            result = new OsmDataModel { DeviceCode = loginResult.DeviceCode, SerialNumber = loginResult.SerialNumber };
                        }
                        _isFirstTry = false;
                    }, true);
                    return result;
                },
                GetOsmPassword = async () =>
                {
                    string result = null;
                    await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                    {
                        // Uses its own first-try flag, separate from the code and login dialogs.
                        var movement = new PasswordDialogParams { DialogType = PasswordDialogType.OsmPassword, IsFirstTry = _isFirstTryOsmPassword, Password = _appConfigurationService.GetOsmPassword() };
                        var viewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                        var loginResult = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(viewModel, movement, null, TokenSource.Token);
                        if (loginResult == null)
                        {
                            TokenSource.Cancel();
                        }
                        else
                        {
                            result = loginResult.Password;
                        }
                        _isFirstTryOsmPassword = false;
                    }, true);
                    return result;
                },
            };
            return new WriteMemoryInputModel
            {
                Token = TokenSource.Token,
                Device = _context.CurrentContext,
                ConnectionFeedback = connectionFeedback
            };
        }

        private void WritePairUnpair()
        {
            var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            var writeInput = GetBasicWriteMemoryInputModel();
            var result = connectionService.WritePairUnpairSmart(writeInput, ControlMode);
            if (ControlMode == SnapL_ControlPanelMode.PairingMode)
            {
                // The new device's serial comes from the returned packet data, not from the
                // returned device list.
                var newDevice = _smartDeviceService.CreateSmartDeviceFromSections(result.PacketData);
                ChangedDeviceId = newDevice.SerialNumber;
            }
            else
            {
                // When no device comes back, the previous ChangedDeviceId is kept.
                ChangedDeviceId = result.ReturnedDevices.FirstOrDefault()?.SerialNumber ?? ChangedDeviceId;
            }
            NewSmartDevices = result.ReturnedDevices;
            // Results are stored first. A cancellation that came during the write then still
            // throws, so the run counts as cancelled.
            TokenSource.Token.ThrowIfCancellationRequested();
        }

        private void WriteRemoveDevices()
        {
            var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            var writeInput = GetBasicWriteMemoryInputModel();
            var result = connectionService.RemoveDevices(writeInput, DevicesToRemove, SnapL_DeviceType.SmartDevice);

            // With as, a result that is not an ICollection<SmartDevice> becomes null.
            NewSmartDevices = result as ICollection<SmartDevice>;
            TokenSource.Token.ThrowIfCancellationRequested();
        }

        private void WriteRefreshDevices()
        {
            var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            var writeInput = GetBasicWriteMemoryInputModel();
            var devices = connectionService.RefreshSmartDevices(writeInput);

            NewSmartDevices = devices;
            TokenSource.Token.ThrowIfCancellationRequested();
        }
    }
}
