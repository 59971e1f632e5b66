using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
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
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Functions = Application.Core.Utils.Functions;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public abstract partial class FirmwareUpdateBaseViewModel : BaseDialogViewModel, IFirmwareUpdateViewModel
    {
        private int _progress;

        public int Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        private UniversalValue _currentStep;

        public UniversalValue CurrentStep
        {
            get => _currentStep;
            set
            {
                // SetCurrentStep changes the existing list in place, so SetProperty raises nothing
                // for Steps. The change notifications for Steps and IsIndeterminate are raised by
                // hand.
                SetProperty(ref _currentStep, value);
                _steps.SetCurrentStep(value);
                RaisePropertyChanged(() => Steps);
                RaisePropertyChanged(() => IsIndeterminate);
            }
        }

        private IList<ProgressStep> _steps;

        public IList<ProgressStep> Steps
        {
            get => _steps;
            set => SetProperty(ref _steps, value);
        }

        /// <summary>
        /// The bar is indeterminate only while the current step's ParamAsBool is set and there is
        /// no error. Both null and empty ErrorText count as no error. This is a computed property,
        /// so the setters of CurrentStep, IsFinished and ErrorText raise its change.
        /// </summary>
        public bool IsIndeterminate => CurrentStep != null && !IsFinished && CurrentStep.ParamAsBool &&
                                       string.IsNullOrEmpty(ErrorText);

        private bool _inProgress;

        public bool InProgress
        {
            get => _inProgress;
            set
            {
                // Starting a run clears the finished state. Stopping a run keeps whatever
                // IsFinished was set to, for example true after CorrectFinishAcion.
                if (value)
                {
                    IsFinished = false;
                }

                WindowHelper.FirmwareUpdating = value;
                SetProperty(ref _inProgress, value);
                // The same button reads Stop during a run and Close otherwise.
                CancelText = value ? Resource.Stop : Resource.Close;
                RaisePropertyChanged(() => StepsVisible);
            }
        }

        private bool _isFinished;

        public bool IsFinished
        {
            get => _isFinished;
            set
            {
                SetProperty(ref _isFinished, value);
                RaisePropertyChanged(() => StepsVisible);
                RaisePropertyChanged(() => IsIndeterminate);
            }
        }

        private string _cancelText = Resource.Close;

        public string CancelText
        {
            get => _cancelText;
            set => SetProperty(ref _cancelText, value);
        }

        private string _errorText;

        public string ErrorText
        {
            get => _errorText;
            set
            {
                SetProperty(ref _errorText, value);
                RaisePropertyChanged(() => IsIndeterminate);
            }
        }

        private bool _displayConnectionButton;

        public bool DisplayConnectionButton
        {
            get => _displayConnectionButton;
            set => SetProperty(ref _displayConnectionButton, value);
        }

        public override string Title => Resource.FirmwareUpdate;

        public bool ErrorCaught { get; private set; }

        public bool StepsVisible => ErrorCaught || InProgress || IsFinished;

        public event Action Closing;

        public event Action Retry;

        protected IConnectionService _connectionService;
        private bool _isFirstTryOsmPassword;
        private bool _isFirstTry;
        private bool caughtCancellation;
        private readonly IAppConfigurationService _appConfigurationService;
        private readonly IFirmwareService _firmwareService;
        private readonly ISerialPortChecker _serialPortChecker;
        private MvxSubscriptionToken _connectionSettingsToken;

        protected FirmwareUpdateBaseViewModel(
            IAppConfigurationService appConfigurationService,
            IFirmwareService firmwareService,
            ISerialPortChecker serialPortChecker)
        {
            _appConfigurationService = appConfigurationService;
            _firmwareService = firmwareService;
            _serialPortChecker = serialPortChecker;
        }

        public override Task Initialize()
        {
            var result = base.Initialize();
            // The handler is held by a strong reference, so the subscription lasts until
            // CloseCommand unsubscribes it. Saving connection settings triggers Retry.
            _connectionSettingsToken = _messenger.SubscribeOnMainThread<ConnectionSettingsSavedMessage>(ConnectionSettingsSaved, MvxReference.Strong);
            return result;
        }

        /// <summary>
        /// Exceptions from Retry handlers are swallowed so they do not reach the messenger's
        /// delivery.
        /// </summary>
        private void ConnectionSettingsSaved(ConnectionSettingsSavedMessage obj)
        {
            try
            {
                Retry?.Invoke();
            }
            catch
            {
                // ignored
            }
        }

        public override async Task CloseCommand()
        {
            await Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(async () =>
            {
                CloseConnection();

                TokenSource?.Cancel();
                // During a run this only stops the update. The view closes only when no update is
                // in progress.
                if (!InProgress)
                {
                    _messenger.Unsubscribe<ConnectionSettingsSavedMessage>(_connectionSettingsToken);
                    await _navigationService.Close(this);
                    Closing?.Invoke();
                }
            });
        }

        protected void UpdateSteps()
        {
            _connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            Steps = _connectionService
                .GetConnectionSteps(ConnectionTaskType.UpdateFirmware, null)
                .ToProgressSteps();
        }

        public override void Prepare()
        {
            base.Prepare();
            InProgress = false;
            ErrorCaught = false;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            InProgress = false;
            ErrorCaught = false;
            ErrorText = null;
            CancelText = Resource.Close;
        }

        protected virtual async Task Update(
            byte[] firmwareData,
            FirmwarePack firmwarePack = null,
            CancellationTokenSource tokenSource = null,
            Action closeAction = null)
        {
            // These flags are reset on every run, so the first dialog of each update is shown as a
            // first try.
            caughtCancellation = false;
            _isFirstTry = true;
            _isFirstTryOsmPassword = true;
            var result = false;

            // The method returns before touching InProgress or Steps, so the dialog stays idle
            // when the port is busy.
            if (_serialPortChecker.IsConfigurationPortInUse)
            {
                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.DeviceIsOccupied,
                    Resource.FirmwareUpdate, false);
                return;
            }

            ErrorCaught = false;
            InProgress = true;
            // A caller-supplied source lets outside code cancel the run. The password dialogs and
            // CloseCommand cancel through TokenSource.
            TokenSource = tokenSource ?? new CancellationTokenSource();
            // Steps must already be filled, for example by UpdateSteps. First throws on an empty
            // list.
            Steps.First().IsCurrent = true;
            ResetProgress();

            try
            {
                // The update runs on a worker thread and reports its outcome through the captured
                // result flag. The continuation inspects that flag rather than the task's own
                // status.
                await Task.Run(async () => { result = await TryUpdateFirmware(firmwareData, firmwarePack, closeAction); }, TokenSource.Token).ContinueWith(async t =>
                {
                    // Dismissing a password dialog cancels TokenSource while result stays false.
                    // This check keeps a user-cancelled run from being marked as failed.
                    if (!TokenSource.Token.IsCancellationRequested && !result)
                    {
                        // First throws if no step is current. Update marks the first step current,
                        // and the UpdateStepNumber callback moves the marker after that.
                        Steps.First(s => s.IsCurrent).IsFailed = true;
                        ErrorCaught = true;
                    }

                    if (result)
                    {
                        closeAction?.Invoke();
                        CorrectFinishAcion();
                    }
                }, TokenSource.Token);
            }
            catch (TaskCanceledException)
            {
                // InProgress is still true here, so CloseCommand cancels the token and ends the
                // connection but does not navigate away; the finally block then resets InProgress.
                caughtCancellation = true;
                await CloseCommand();
                // The error panel stays visible if a callback had already set ErrorText before the
                // cancellation.
                if (!string.IsNullOrEmpty(ErrorText))
                {
                    ErrorCaught = true;
                }
            }
            finally
            {
                // The finally block always ends a TCP/IP connection and clears InProgress, which
                // sets the button back to Close.
                CloseConnection();
                InProgress = false;
            }
        }

        private void CorrectFinishAcion()
        {
            foreach (var progressStep in Steps)
            {
                progressStep.IsDone = true;
                progressStep.IsCurrent = false;
                progressStep.IsFailed = false;
            }

            Progress = 100;
            IsFinished = true;
            _messenger.Publish(new SnackBarMessage(this,
                SnackBarMessageFactory.CorrectMessage(Resource.FirmwareUpdatedSuccessfully)));
        }

        /// <summary>
        /// The connection service calls these callbacks from the worker thread. Each dialog
        /// callback switches to the main thread through AsyncDispatcher, and the worker awaits the
        /// user's answer.
        /// </summary>
        private void UpdateFirmware(byte[] firmwareData, FirmwarePack firmwarePack, CancellationToken token, string firmwareCode)
        {
            var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            
            connectionService.UpdateFirmware(new FirmwareUpdateInputModel
            {
                Token = token,
                IsFirstTryConnection = _isFirstTry,
                FirmwareData = firmwareData,
                FirmwarePack = firmwarePack,
                FirmwareCode = firmwareCode,
                ConnectionFeedback = new ConnectionFeedbackModel
                {
                    UpdateStepNumber = e => CurrentStep = e,
                    ChangeProgressValue = e => Progress = e,
                    ReceivedMessageFromDevice = () => { },
                    GetOsmData = async ex =>
                    {
                        // The exception from the previous attempt selects the hint shown above the
                        // fields. A null or any other exception type leaves the hint empty.
                        var extraInfo = string.Empty;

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

                        OsmDataModel osmData = null;

                        await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            var passwordDialogModel = new PasswordDialogParams
                            {
                                DialogType = PasswordDialogType.SerialNumberAndCode,
                                IsFirstTry = _isFirstTry,
                                SerialNumber = _appConfigurationService.GetOsmSerial(),
                                DeviceCode = _appConfigurationService.GetOsmDeviceCode(),
                                DeviceType = _appConfigurationService.GetOsmDeviceType()
                            };

                            var passwordViewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                            passwordViewModel.ExtraInfo = extraInfo;
                            passwordViewModel.HostingModel = this;
                            var result = await _navigationService
                                .Navigate<PasswordDialogParams, PasswordDialogParams>(passwordViewModel,
                                    passwordDialogModel, cancellationToken: token);

                            // A null result means the dialog was dismissed. This cancels the whole
                            // update, and the callback returns null.
                            if (result == null)
                            {
                                TokenSource.Cancel();
                            }
                            else
                            {
                                osmData = new OsmDataModel
                                {
                                    DeviceCode = result.DeviceCode,
                                    SerialNumber = result.SerialNumber
                                };
                            }

                            // Every prompt after the first is shown as a retry. This flag is
                            // shared with AskForFirmwareCode and is also passed as
                            // IsFirstTryConnection.
                            _isFirstTry = false;
                        });

                        return osmData;
                    },
                    GetOsmPassword = async () =>
                    {
                        string password = null;

                        await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            var passwordDialogModel = new PasswordDialogParams
                            {
                                DialogType = PasswordDialogType.Code,
                                IsFirstTry = _isFirstTryOsmPassword,
                                Password = _appConfigurationService.GetOsmPassword()
                            };

                            var passwordViewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                            passwordViewModel.HostingModel = this;
                            var result = await _navigationService
                                .Navigate<PasswordDialogParams, PasswordDialogParams>(passwordViewModel,
                                    passwordDialogModel, cancellationToken: token);

                            if (result == null)
                            {
                                TokenSource.Cancel();
                            }
                            else
                            {
                                password = result.Password;
                            }

                            // The password prompt keeps its own retry flag, so its first
                            // appearance is not affected by earlier serial number prompts.
                            _isFirstTryOsmPassword = false;
                        });

                        return password;
                    },
                    CheckFirmwareVersion = async (deviceFirmware, connectedDevice) =>
                    {
                        var continueOperation = false;

                        await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            // The user is asked only when the versions are incompatible; otherwise
                            // the update continues without a prompt. Only the Secondary button
                            // continues. Any other result, including dismissal, returns false.
                            if (_firmwareService.NotCompatible(deviceFirmware,
                                connectedDevice.Properties.MinimumRecommendedFirmwareVersion))
                            {
                                var dialog = DialogAssistant.AskUser(DialogType.NotCompatibleFirmware, new[]
                                {
                                    Functions.EnumDescriptionToString(connectedDevice.Type),
                                    deviceFirmware,
                                    connectedDevice.Properties.MinimumRecommendedFirmwareVersion
                                });
                                dialog.HostingModel = this;
                                var result = await _navigationService.Navigate(dialog);

                                if (result == DialogResult.Secondary)
                                {
                                    continueOperation = true;
                                }
                            }
                            else
                            {
                                continueOperation = true;
                            }
                        });
                        return continueOperation;
                    }
                }
            });
        }

        /// <summary>
        /// Only TCP/IP connections are ended here, on a worker thread, and any error is ignored.
        /// Callers do not wait for it to finish.
        /// </summary>
        private async void CloseConnection()
        {
            var connectionType = _appConfigurationService.GetConnectionType();

            if (connectionType == ConnectionType.OsmServer)
            {
                var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();

                try
                {
                    await Task.Run(() => { connectionService.EndConnection(true); });
                }
                catch
                {
                    // ignored
                }
            }
        }

        public async void ShowConnectionSettingsCommand()
        {
            _messenger.Publish(new DoEventsMessage(this));
            var viewModel = (BaseDialogViewModel) Mvx.IoCProvider.Resolve<IConnectionSettingsViewModel>();
            await _navigationService.Navigate(viewModel);
        }

        /// <summary>
        /// With displayConnection set, the user can open connection settings. Saving them raises
        /// Retry through ConnectionSettingsSaved.
        /// </summary>
        public void DisplayErrorInfo(string message, bool displayConnection = true)
        {
            ErrorCaught = true;
            ErrorText = message;
            DisplayConnectionButton = displayConnection;
        }

        private async Task<string> AskForFirmwareCode()
        {
            string code = null;

            await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
            {
                var passwordDialogModel = new PasswordDialogParams
                {
                    DialogType = PasswordDialogType.FirmwareCode,
                    IsFirstTry = _isFirstTry
                };

                var passwordViewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                passwordViewModel.HostingModel = this;
                var result = await _navigationService
                    .Navigate<PasswordDialogParams, PasswordDialogParams>(passwordViewModel,
                        passwordDialogModel);
                // The firmware code comes back in the DeviceCode field and is null when the dialog
                // is dismissed. No token is passed, so cancelling the update does not close this
                // dialog.
                code = result?.DeviceCode;
                _isFirstTry = false;
            });

            return code;
        }

        protected void ResetProgress()
        {
            ErrorCaught = false;
            // Errors are cleared to an empty string, which IsIndeterminate treats the same as
            // null.
            ErrorText = string.Empty;
            DisplayConnectionButton = false;

            foreach (var step in Steps)
            {
                step.IsCurrent = false;
                step.IsDone = false;
                step.IsFailed = false;
            }

            Steps.First().IsCurrent = true;
            Progress = 0;
        }

        /// <summary>
        /// Returns null on any failure. This covers an unreadable archive, a missing or invalid
        /// manifest, an entry the manifest does not list, and two entries mapping to the same pack
        /// file, where Add throws. A valid archive holding manifest.json and two listed files
        /// yields a pack with 2 files.
        /// </summary>
        public FirmwarePack LoadFirmwarePack(string filePath)
        {
            try
            {
                using (var archive = ZipFile.OpenRead(filePath))
                {
                    // FullName includes the folder path, so only a root-level manifest matches, in
                    // any letter case. "MANIFEST.JSON" matches; "fw/manifest.json" does not.
                    var manifestEntry = archive.Entries.FirstOrDefault(e =>
                        e.FullName.Equals("manifest.json", StringComparison.InvariantCultureIgnoreCase));
                    var manifest = GetFirmwareManifest(manifestEntry);
                    var files = new Dictionary<FirmwarePackFile, byte[]>();

                    foreach (var entry in archive.Entries.Except(new[] {manifestEntry}).ToArray())
                    {
                        using (var ms = new MemoryStream())
                        {
                            using (var entryStream = entry.Open())
                            {
                                entryStream.CopyTo(ms);
                            }
                            var data = ms.ToArray();

                            var packFile = manifest.FirmwareFileEntryFromPath(entry.FullName);

                            if (packFile == null)
                            {
                                throw new FormatException();
                            }

                            files.Add(packFile, data);
                        }
                    }

                    return new FirmwarePack(manifest, files);
                }
            }
            catch
            {
                return null;
            }
        }

        private FirmwarePackManifest GetFirmwareManifest(ZipArchiveEntry manifestEntry)
        {
            var jsonSerializeService = new JsonSerializeService();
            // The manifest is read as UTF-8.
            string json;
            using (var reader = new StreamReader(manifestEntry.Open(), Encoding.UTF8))
            {
                json = reader.ReadToEnd();
            }
            return jsonSerializeService.Deserialize<FirmwarePackManifest>(json);
        }
    }
}
