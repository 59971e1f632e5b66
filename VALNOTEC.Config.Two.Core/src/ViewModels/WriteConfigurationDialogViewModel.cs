using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Exceptions;
using Application.Core.Interfaces.SerialPort;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class WriteConfigurationDialogViewModel : BaseDialogViewModel, IContextChecker
    {
        #region Properties

        private IList<ListItemModel> _generalOptionsGroup;

        public IList<ListItemModel> GeneralOptionsGroup
        {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value);
        }

        private readonly PasswordTextListItemModel _serviceOrInstallerCode;
        private readonly HeaderListItemModel _writeSettingsGroup;
        private readonly CheckableListItemModel _isTimeWritten;
        private readonly CheckableListItemModel _isUsersWritten;
        private readonly CheckableListItemModel _isDevicesWritten;
        private readonly CheckableListItemModel _isConfigWritten;
        private readonly CheckableListItemModel _isSmartHomeWritten;
        private bool _canWrite;

        public bool CanWrite
        {
            get => _canWrite;
            set => SetProperty(ref _canWrite, value);
        }

        private DateTime? _time;

        public DateTime? Time
        {
            get => _time;
            set => SetProperty(ref _time, value);
        }

        private DateTime _date;

        public DateTime Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }

        public override string Title => Resource.WriteConfiguration;

        private bool _dateTimeShown;

        public bool DateTimeShown
        {
            get => _dateTimeShown;
            set => SetProperty(ref _dateTimeShown, value);
        }

        private readonly IDataContext _context;

        /// <summary>
        /// True when the time is written together with none of config, users or devices, whatever
        /// the smart-home choice is. In that case both the config write and the re-read are left
        /// out.
        /// </summary>
        private bool ShouldReadConfiguration => _isTimeWritten.Checked && !_isConfigWritten.Checked && !_isUsersWritten.Checked && !_isDevicesWritten.Checked;

        /// <summary>
        /// Like ShouldReadConfiguration, but smart home must also be unchecked. Only then does
        /// WriteConfiguration skip rebuilding DeviceContext.
        /// </summary>
        private bool IsOnlyTimeUpdate => _isTimeWritten.Checked && !_isConfigWritten.Checked && !_isUsersWritten.Checked && !_isDevicesWritten.Checked && !_isSmartHomeWritten.Checked;

        private bool IsOnlySmartHomeUpdate => _isSmartHomeWritten.Checked && !_isConfigWritten.Checked && !_isUsersWritten.Checked && !_isDevicesWritten.Checked && !_isTimeWritten.Checked;

        public ICollection<SectionValue> SmartDeviceSections { get; set; }
        public ICollection<object> SmartSceneData { get; set; }

        #endregion

        #region Constructor

        private readonly IAppConfigurationService _appConfigurationService;
        private readonly IConfigurationService _configurationService;
        private readonly ISerialPortChecker _serialPortChecker;
        private readonly IDeviceService _deviceService;
        private readonly IAppConfigurationService _appConfiguration;
        private readonly IFirmwareService _firmwareService;
        private readonly ISnapService _snapService;
        private IConnectionService _connectionService;
        private readonly ProgressDialogViewModel _progressDialog;
        private uint _serialNumber;
        private bool _codeGotFromControl;
        private bool _codeError;
        private bool _deviceTemporarilyBlocked;
        private bool _isFirstTryOsmPassword;
        private bool _isFirstTry;
        private bool _caughtCancellation;
        private WriteMemoryInputModel _currentWriteModel;
        private bool _isWritingConfiguration;
        private ICollection<string> _warnings;

        #endregion

        #region Methods

        public override void ViewAppearing()
        {
            Date = DateTime.Now;
            Time = DateTime.Now;
            // A serial number already known is kept unless the current context supplies one. With
            // none known and none supplied, it stays 0.
            if (_serialNumber == 0 || _context.CurrentContext.SerialNumber.HasValue)
                _serialNumber = _context.CurrentContext.SerialNumber ?? 0;

            var isOsmServerConnection = _appConfiguration.GetConnectionType() == ConnectionType.OsmServer;

            InitIsUserWrittenListItem(isOsmServerConnection);
            var code = _appConfigurationService.GetServiceOrInstallerCode(_serialNumber);
            _serviceOrInstallerCode.Value = code ?? string.Empty;
            _serviceOrInstallerCode.Text = isOsmServerConnection ? Resource.DeviceAccessCode : Resource.ServiceOrInstallerCode;
            var usersSupported = _context.CurrentContext.Properties.Support.Users;
            var devicesSupported = _context.CurrentContext.Properties.Support.DevicesWithZonesSeparate;
            var smartHomesSupported = _context.CurrentContext.Properties.Support.SmartHomeConfiguration;
            // Checkboxes start from what differs between the device and the edited context. Groups
            // the device does not support are never preselected.
            var snap = _configurationService.GetWhatWasChanged(_context.DeviceContext, _context.CurrentContext);
            _isUsersWritten.Checked = usersSupported && snap.UsersGroup;
            // Users and smart-home items are hidden for OSM server connections. Detectors stay
            // visible there.
            _isUsersWritten.IsVisible = usersSupported && !isOsmServerConnection;
            _isSmartHomeWritten.Checked = smartHomesSupported && snap.SmartDevices;
            _isSmartHomeWritten.IsVisible = smartHomesSupported && !isOsmServerConnection;
            _isDevicesWritten.Checked = devicesSupported && snap.DetectorsGroup;
            _isDevicesWritten.IsVisible = devicesSupported;
            _isConfigWritten.Checked = snap.SystemConfiguration;
            // The time is always offered for writing when the dialog opens.
            _isTimeWritten.Checked = true;
            // A preselected group starts invalid and becomes valid once the user toggles it.
            // Unselected groups start valid.
            _isUsersWritten.IsValid = !_isUsersWritten.Checked;
            _isDevicesWritten.IsValid = !_isDevicesWritten.Checked;
            _isConfigWritten.IsValid = !_isConfigWritten.Checked;
            _isSmartHomeWritten.IsValid = !_isSmartHomeWritten.Checked;
        }

        private void InitIsUserWrittenListItem(bool isOsmServerConnection)
        {
            var capabilities = _context.CurrentContext.Properties.Support;
            var remotesSmartsCollection = new List<string>();

            if (capabilities.Users)
            {
                remotesSmartsCollection.Add(Resource.Users);
            }

            if (capabilities.RemoteController)
            {
                remotesSmartsCollection.Add(Resource.RemoteControllers2);
            }

            if (capabilities.PelvivioKey)
            {
                remotesSmartsCollection.Add(Resource.SmartTagMarkers);
            }

            // The label lists only the supported groups, joined with ", ". For example, users and
            // remotes gives two names separated by a comma. OSM connections use one fixed label.
            _isUsersWritten.Text = isOsmServerConnection ? Resource.RemotesSmarts : string.Join(", ", remotesSmartsCollection);
            _isUsersWritten.IsVisible = !isOsmServerConnection;
        }

        private void InitializeGroups()
        {
            _writeSettingsGroup.Items = new List<ListItemModel> { _isUsersWritten, _isDevicesWritten, _isConfigWritten, _isSmartHomeWritten, _isTimeWritten };

            GeneralOptionsGroup = new List<ListItemModel>
            {
                _serviceOrInstallerCode,
                _writeSettingsGroup
            };
        }

        private void AddActions()
        {
            _isUsersWritten.ChangeStateAction += () =>
            {
                _isUsersWritten.IsValid = true;
                UpdateCanWrite();
            };

            _isDevicesWritten.ChangeStateAction += () =>
            {
                _isDevicesWritten.IsValid = true;
                UpdateCanWrite();
            };

            _isConfigWritten.ChangeStateAction += () =>
            {
                _isConfigWritten.IsValid = true;
                UpdateCanWrite();
            };

            _isSmartHomeWritten.ChangeStateAction += () =>
            {
                _isSmartHomeWritten.IsValid = true;
                UpdateCanWrite();
            };

            // Showing the date and time pickers follows the checkbox. Both are reset to now on
            // each toggle.
            _isTimeWritten.ChangeStateAction += () =>
            {
                DateTimeShown = _isTimeWritten.Checked;
                Date = DateTime.Now;
                Time = DateTime.Now;
                UpdateCanWrite();
            };
        }

        private void UpdateCanWrite()
        {
            // Writing is possible while at least one group is selected.
            CanWrite = _isUsersWritten.Checked | _isDevicesWritten.Checked | _isConfigWritten.Checked | _isTimeWritten.Checked | _isSmartHomeWritten.Checked;
        }

        #endregion

        #region Commands

        public async void WriteCommand()
        {
            _caughtCancellation = false;
            var result = await StartWriteConfigurationCommand();
            if (result)
            {
                // On success the selections are cleared, except the system configuration checkbox,
                // which keeps its state.
                _isUsersWritten.Checked = false;
                _isDevicesWritten.Checked = false;
                _isTimeWritten.Checked = false;
                _isSmartHomeWritten.Checked = false;
            }
        }

        public async void WriteSmartDeviceCommand()
        {
            await StartWriteSmartDeviceCommand();
        }

        public async void WriteSmartSceneCommand()
        {
            await StartWriteSmartSceneCommand();
        }

        public async Task<bool> StartWriteSmartSceneCommand()
        {
            _caughtCancellation = false;
            // Nothing starts while another operation holds the configuration port.
            if (_serialPortChecker.IsConfigurationPortInUse)
            {
                await DialogAssistant.ShowInfoDialog(_navigationService, null, Resource.DeviceIsOccupied, _progressDialog.Title, false, false);
                return false;
            }
            // Prompt state is per attempt. The connection service is resolved again for each run.
            _isFirstTry = true;
            _isFirstTryOsmPassword = true;
            _connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            _progressDialog.Title = Resource.RunningSmartHomeScene;
            var connections = _connectionService.GetConnectionSteps(ConnectionTaskType.TestSmartHomeSceneScriptRemotely, null);

            _progressDialog.Steps = connections.ToProgressSteps();
            _progressDialog.Steps.First().IsCurrent = true;

            // On retry the progress dialog is still open, with ShowRetry set, so it is not
            // navigated to again.
            if (!_progressDialog.ShowRetry)
            {
                await _navigationService.Navigate(_progressDialog, cancellationToken: new CancellationToken());
            }

            _progressDialog.ShowRetry = false;

            // Each attempt gets a fresh token source, because the previous one may already be
            // cancelled.
            _progressDialog.TokenSource = new CancellationTokenSource();
            var token = _progressDialog.TokenSource.Token;
            _progressDialog.Reset();

            var result = false;
            try
            {
                await Task.Run(async () =>
                {
                    result = await TryWriteCommand(_progressDialog, ConnectionTaskType.TestSmartHomeSceneScriptRemotely);
                }, token).ContinueWith(async t =>
                {
                    if (token.IsCancellationRequested || result)
                    {
                        _progressDialog.ShowRetry = false;
                        await _progressDialog.CloseCommand();
                        await CloseCommand();
                    }
                    else
                    {
                        _progressDialog.Steps.First(s => s.IsCurrent).IsFailed = true;
                        _progressDialog.ShowRetry = true;
                        // Retry re-enters the same command. ShowRetry is still true at that point,
                        // so the open dialog is reused.
                        _progressDialog.RetryAction = WriteSmartSceneCommand;
                    }
                }, token).Unwrap();
            }
            catch (TaskCanceledException)
            {
                _caughtCancellation = true;
                _progressDialog.ShowRetry = false;
                _messenger.Publish(new SnackBarMessage(this, Application.Core.Factories.SnackBarMessageFactory.AlertMessage(Resource.OperationWasCancelled)));
                await _progressDialog.CloseCommand();
                result = false;
            }
            finally
            {
                // Runs for every outcome. CloseConnection acts only for the OsmAsSource connection
                // type.
                CloseConnection();
            }

            ShowWarningDialog();
            return result;
        }

        public async Task<bool> StartWriteSmartDeviceCommand()
        {
            _caughtCancellation = false;
            if (_serialPortChecker.IsConfigurationPortInUse)
            {
                await DialogAssistant.ShowInfoDialog(_navigationService, null, Resource.DeviceIsOccupied, _progressDialog.Title, false, false);
                return false;
            }
            _isFirstTry = true;
            _isFirstTryOsmPassword = true;
            _connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            _progressDialog.Title = Resource.WriteDevice;
            var connections = _connectionService.GetConnectionSteps(ConnectionTaskType.UpdateSmartHomeConfiguration, null);

            _progressDialog.Steps = connections.ToProgressSteps();
            _progressDialog.Steps.First().IsCurrent = true;

            if (!_progressDialog.ShowRetry)
            {
                await _navigationService.Navigate(_progressDialog, cancellationToken: new CancellationToken());
            }

            _progressDialog.ShowRetry = false;

            _progressDialog.TokenSource = new CancellationTokenSource();
            var token = _progressDialog.TokenSource.Token;
            _progressDialog.Reset();

            var result = false;
            try
            {
                await Task.Run(async () =>
                {
                    result = await TryWriteCommand(_progressDialog, ConnectionTaskType.UpdateSmartHomeConfiguration);
                }, token).ContinueWith(async t =>
                {
                    if (token.IsCancellationRequested || result)
                    {
                        _progressDialog.ShowRetry = false;
                        await _progressDialog.CloseCommand();
                        await CloseCommand();
                    }
                    else
                    {
                        _progressDialog.Steps.First(s => s.IsCurrent).IsFailed = true;
                        _progressDialog.ShowRetry = true;
                        _progressDialog.RetryAction = WriteSmartDeviceCommand;
                    }
                }, token).Unwrap();
            }
            catch (TaskCanceledException)
            {
                _caughtCancellation = true;
                _progressDialog.ShowRetry = false;
                _messenger.Publish(new SnackBarMessage(this, Application.Core.Factories.SnackBarMessageFactory.AlertMessage(Resource.OperationWasCancelled)));
                await _progressDialog.CloseCommand();
                result = false;
            }
            finally
            {
                CloseConnection();
            }

            ShowWarningDialog();
            return result;
        }

        public async Task<bool> StartWriteConfigurationCommand()
        {
            _caughtCancellation = false;
            if (_serialPortChecker.IsConfigurationPortInUse)
            {
                await DialogAssistant.ShowInfoDialog(_navigationService, null, Resource.DeviceIsOccupied, _progressDialog.Title, false, false);
                return false;
            }
            _isFirstTry = true;
            _isFirstTryOsmPassword = true;
            _connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            
            // The step list is pruned to match the checkboxes so the progress dialog shows only
            // the steps that will run. Example: with only time checked, the steps for config,
            // re-read, users, devices and smart home are all removed.
            var connections = _connectionService.GetConnectionSteps(ConnectionTaskType.WriteConfiguration, _context.CurrentContext);
            if (!_configurationService.ConfigurationReRead)
                connections.Remove(ConnectionStep.ReadingConfiguration);
            // Writing all three parts sends the full edited config, so there is nothing to
            // re-read.
            if (_isConfigWritten.Checked && _isUsersWritten.Checked && _isDevicesWritten.Checked)
                connections.Remove(ConnectionStep.ReadingConfiguration);
            if (!_isTimeWritten.Checked)
                connections.Remove(ConnectionStep.WritingDateTime);
            if (!_isUsersWritten.Checked)
                connections.Remove(ConnectionStep.WritingUserRelated);
            if (!_isDevicesWritten.Checked)
                connections.Remove(ConnectionStep.WritingDevices);
            if (!_isSmartHomeWritten.Checked)
                connections.Remove(ConnectionStep.WritingSmartHomeConfiguration);
            if (ShouldReadConfiguration)
            {
                connections.Remove(ConnectionStep.WritingConfiguration);
                connections.Remove(ConnectionStep.ReadingConfiguration);
            }
            if (IsOnlySmartHomeUpdate)
            {
                connections.Remove(ConnectionStep.WritingConfiguration);
                connections.Remove(ConnectionStep.ReadingConfiguration);
            }
            _progressDialog.Steps = connections.ToProgressSteps();
            _progressDialog.Steps.First().IsCurrent = true;

            if (!_progressDialog.ShowRetry)
            {
                await _navigationService.Navigate(_progressDialog, cancellationToken: new CancellationToken());
            }

            _progressDialog.ShowRetry = false;

            _progressDialog.TokenSource = new CancellationTokenSource();
            var token = _progressDialog.TokenSource.Token;
            _progressDialog.Reset();
            // Snapshot taken before any write, because WriteConfiguration replaces
            // _context.DeviceContext with the device being sent. It is restored below whenever the
            // write fails or is cancelled. When DeviceContext is null, the current context is
            // cloned instead.
            var backupDeviceContext = _deviceService.GetDeviceClone(_context.DeviceContext ?? _context.CurrentContext);

            var result = false;
            try
            {
                await Task.Run(async () =>
                {
                    result = await TryWriteCommand(_progressDialog, ConnectionTaskType.WriteConfiguration);
                }, token).ContinueWith(async t =>
                {
                    if (token.IsCancellationRequested || result)
                    {
                        _progressDialog.ShowRetry = false;
                        await _progressDialog.CloseCommand();
                        await CloseCommand();
                    }
                    else
                    {
                        _progressDialog.Steps.First(s => s.IsCurrent).IsFailed = true;
                        _progressDialog.ShowRetry = true;
                        _progressDialog.RetryAction = WriteCommand;
                    }

                    // The snackbar compares the modules the config needs with the modules the
                    // written device reports. A mismatch still counts as success, but shows a
                    // warning.
                    if (result)
                    {
                        var requiredModulesCorrect = _deviceService.CheckConfigRequiredModules(_context.DeviceContext, _currentWriteModel.Device);
                        _messenger.Publish(new SnackBarMessage(this, requiredModulesCorrect ? Application.Core.Factories.SnackBarMessageFactory.CorrectMessage(Resource.ConfigurationWasWriteSuccessfully)
                                                                                                      : Application.Core.Factories.SnackBarMessageFactory.WarringMessage(Resource.ConfigurationUsesExtensionModulesNotPresent)));
                        _messenger.Publish(new ConfigurationWrittenMessage(this));
                        await CloseCommand();
                    }
                }, token).Unwrap();
            }
            catch (TaskCanceledException)
            {
                _caughtCancellation = true;
                _progressDialog.ShowRetry = false;
                _messenger.Publish(new SnackBarMessage(this, Application.Core.Factories.SnackBarMessageFactory.AlertMessage(Resource.OperationWasCancelled)));
                await _progressDialog.CloseCommand();
                result = false;
            }
            finally
            {
                CloseConnection();
            }

            // Any failure, cancellation or retry offer puts back the device captured before the
            // attempt. A half-finished write therefore never leaves the merged device as
            // DeviceContext.
            if (!result)
                _context.DeviceContext = backupDeviceContext;

            ShowWarningDialog();
            return result;
        }

        #endregion

        #region AsyncMethods

        private WriteMemoryInputModel GetBasicWriteMemoryInputModel(ProgressDialogViewModel viewModel, CancellationTokenSource tokenSource)
        {
            return new WriteMemoryInputModel
            {
                Token = viewModel.TokenSource.Token,
                IsFirstTryConnection = _isFirstTry,
                Device = _context.DeviceContext,
                WriteDateTime = _isTimeWritten.Checked,
                WriteConfig = _isConfigWritten.Checked,
                WriteDevices = _isDevicesWritten.Checked,
                WriteSmartHomeConfiguration = _isSmartHomeWritten.Checked,
                WriteUserRelated = _isUsersWritten.Checked,
                ConnectionFeedback = new ConnectionFeedbackModel
                {
                    IsWritingConfiguration = e => { _isWritingConfiguration = e; },
                    UpdateStepNumber = e => { viewModel.CurrentStep = e; },
                    ChangeProgressValue = e => { viewModel.Progress = e; },
                    ReceivedMessageFromDevice = () => { },

                    GetSnapCode = async serialNumber =>
                    {
                        // The typed code is stored on the first request only, and only if it
                        // passes IsCodeText. The flag is not reset, so later requests read the
                        // stored code.
                        if (!_codeGotFromControl)
                        {
                            if (_serviceOrInstallerCode.Value.IsCodeText())
                                _appConfigurationService.SetServiceOrInstallerCode(serialNumber, _serviceOrInstallerCode.Value);
                            _codeGotFromControl = true;
                        }
                        _serialNumber = serialNumber;
                        // While _codeError is set, the stored code is bypassed and the user is
                        // prompted again.
                        var code = _codeError ? null : _appConfigurationService.GetServiceOrInstallerCode(serialNumber);
                        if (code == null)
                        {
                            await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                            {
                                var param = new PasswordDialogParams
                                {
                                    SerialNumber = serialNumber.ToString(),
                                    IsFirstTry = _isFirstTry,
                                    DialogType = _deviceTemporarilyBlocked ? PasswordDialogType.ServiceOrInstallerOrTemporarilyBlocked : PasswordDialogType.ServiceOrInstaller
                                };
                                var passwordDialog = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                                var model = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(passwordDialog, param, null, tokenSource.Token);
                                // Closing the prompt or leaving the code empty cancels the whole
                                // operation. The returned code is then null.
                                if (model?.DeviceCode == null)
                                    viewModel.TokenSource.Cancel();
                                else
                                    code = model.DeviceCode;
                                // Only the first prompt in an attempt is marked as a first try.
                                // The flag is reset at the start of each command.
                                _isFirstTry = false;
                            }, true);
                        }

                        // Both flags are cleared after every request, so the next request goes
                        // back to the stored code and the normal dialog type.
                        _codeError = false;
                        _deviceTemporarilyBlocked = false;
                        return code;
                    },

                    GetOsmData = async ex =>
                    {
                        // The dialog hint depends on why the previous attempt failed. Any other
                        // exception, or none, shows no hint.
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

                        Application.Core.Models.OsmDataModel result = null;
                        await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            var param = new PasswordDialogParams
                            {
                                DialogType = PasswordDialogType.OsmDeviceAccessCode,
                                IsFirstTry = _isFirstTry,
                                SerialNumber = _appConfigurationService.GetOsmSerial(),
                                DeviceCode = _appConfigurationService.GetOsmDeviceCode(),
                                DeviceType = _appConfigurationService.GetOsmDeviceType()
                            };
                            var passwordDialog = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                            passwordDialog.ExtraInfo = extraInfo;
                            var model = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(passwordDialog, param, null, tokenSource.Token);
                            // A dismissed dialog cancels the operation and returns null to the
                            // caller.
                            if (model == null)
                            {
                                viewModel.TokenSource.Cancel();
                            }
                            else
                            {
                                result = new Application.Core.Models.OsmDataModel
                                {
                                    DeviceCode = model.DeviceCode,
                                    SerialNumber = model.SerialNumber
                                };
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
                            var param = new PasswordDialogParams
                            {
                                DialogType = PasswordDialogType.OsmExtendedMode,
                                IsFirstTry = _isFirstTryOsmPassword,
                                Password = _appConfigurationService.GetOsmPassword(),
                            };

                            var passwordDialog = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                            var model = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(passwordDialog, param, null, tokenSource.Token);
                            if (model == null)
                            {
                                viewModel.TokenSource.Cancel();
                            }
                            else
                            {
                                result = model.Password;
                            }
                            _isFirstTryOsmPassword = false;
                        }, true);
                        return result;
                    },

                    CheckFirmwareVersion = async (deviceFirmwareHex, connectedDevice) =>
                    {
                        var continueOperation = false;
                        await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            // A compatible firmware continues silently. An older one continues
                            // only if the user answers Yes.
                            if (_firmwareService.NotCompatible(deviceFirmwareHex, connectedDevice.Properties.MinimumRecommendedFirmwareVersion))
                            {
                                var args = new[] { connectedDevice.Type.EnumDescriptionToString(), _firmwareService.ToString(deviceFirmwareHex.HexToUInt()), connectedDevice.Properties.MinimumRecommendedFirmwareVersion }; 
                                var dialog = DialogAssistant.AskUser(DialogType.IncompatibleFirmwareVersion, args);
                                if (await _navigationService.Navigate<DialogResult>(dialog) == DialogResult.Yes)
                                    continueOperation = true;
                            }
                            else
                            {
                                continueOperation = true;
                            }
                        }, true);
                        return continueOperation;
                    },

                    AskDualSimWriteForSingleSim = async () =>
                    {
                        // The default is false, so any answer other than Yes stops the write.
                        var continueOperation = false;
                        await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            var dialog = DialogAssistant.AskUser(DialogType.DualSimForSingleSimQuestion);
                            if (await _navigationService.Navigate<DialogResult>(dialog) == DialogResult.Yes)
                            {
                                continueOperation = true;
                            }
                        }, true);
                        return continueOperation;
                    },

                    AddWarnings = warnings =>
                    {
                        // A null list is ignored. Warnings collect across the attempt and are
                        // shown together once it ends.
                        if (warnings == null)
                        {
                            return;
                        }
                        foreach (var warning in warnings)
                        {
                            _warnings.Add(warning);
                        }
                    },
                }
            };
        }

        private void WriteSmartDevice(ProgressDialogViewModel viewModel, CancellationTokenSource token)
        {
            var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            _currentWriteModel = GetBasicWriteMemoryInputModel(viewModel, token);
            connectionService.WriteSmartDeviceData(_currentWriteModel, SmartDeviceSections);
            // Checked after the call returns, so a cancellation during the write surfaces as
            // OperationCanceledException.
            viewModel.TokenSource.Token.ThrowIfCancellationRequested();
        }
        
        private void WriteSmartScene(ProgressDialogViewModel viewModel, CancellationTokenSource token)
        {
            var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            _currentWriteModel = GetBasicWriteMemoryInputModel(viewModel, token);
            // SmartSceneData must hold at least two items: the script name as a string first, then
            // the actions. A wrong type yields null through "as".
            connectionService.TestSmartHomeScene(_currentWriteModel, SmartSceneData.ElementAt(0) as string, SmartSceneData.ElementAt(1) as IEnumerable<JallanorAction>);
            viewModel.TokenSource.Token.ThrowIfCancellationRequested();
        }

        private void WriteConfiguration(ProgressDialogViewModel viewModel, CancellationTokenSource token)
        {
            // Takes the day from Date and the clock from Time, for example Date's day with
            // 14:05:30 from Time. Milliseconds are dropped. Time must hold a value here.
            var time = new DateTime(Date.Year, Date.Month, Date.Day, Time.Value.Hour, Time.Value.Minute, Time.Value.Second, DateTimeKind.Local);

            // Time-only writes leave DeviceContext untouched. Every other selection rebuilds it
            // from the edited CurrentContext.
            if (!IsOnlyTimeUpdate)
            {
                var changedDevice = _deviceService.GetDeviceClone(_context.CurrentContext);
                // When not all three parts are selected, the device's own config is the base and
                // only the checked groups are copied over from the edited config. With all three
                // selected, the edited config is sent as it stands.
                if (!_isConfigWritten.Checked || !_isUsersWritten.Checked || !_isDevicesWritten.Checked)
                {
                    var config = _configurationService.GetConfigClone(_context.DeviceContext.Config);
                    if (_isConfigWritten.Checked)
                        _snapService.UpdateConfigPart(config, ParamGroup.Settings, _context.CurrentContext.Config);
                    if (_isUsersWritten.Checked)
                        _snapService.UpdateConfigPart(config, ParamGroup.Users, _context.CurrentContext.Config);
                    if (_isDevicesWritten.Checked)
                        _snapService.UpdateConfigPart(config, ParamGroup.DevicesWithZone, _context.CurrentContext.Config);
                    changedDevice.Config = config;
                }

                // This is the device the connection service writes. The caller's backup exists
                // because of this assignment.
                _context.DeviceContext = changedDevice;
            }

            var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            _currentWriteModel = GetBasicWriteMemoryInputModel(viewModel, token);
            // No re-read after a write that touches none of config, users or devices, or when
            // re-reading is switched off. This matches the steps removed from the progress list.
            _currentWriteModel.ConfigurationReReadSkip = ShouldReadConfiguration || !_configurationService.ConfigurationReRead;
            connectionService.WriteConfiguration(_currentWriteModel, time);
            viewModel.TokenSource.Token.ThrowIfCancellationRequested();
        }
        
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            ShowWarningDialog();
        }

        private void ShowWarningDialog()
        {
            // Each warning becomes one bulleted line in a single dialog.
            if (_warnings != null && _warnings.Count > 0)
            {
                var str = string.Join("\r\n", _warnings.Select(w => $"• {w}"));
                _messenger.Publish(new ShowDialogInMainViewMessage(this, Resource.UnsuccessfulAttemptToSaveElements, str, true));
            }
        }

        private void DisplayErrorMessage(string errorMessage)
        {
            // Once writing has begun, the device may hold a partial configuration, and the message
            // says so.
            errorMessage = _isWritingConfiguration ? $"{errorMessage}. {Resource.AttentionTheDeviceMayWorkIncorrectly}" : errorMessage;
            _progressDialog.DisplayErrorInfo(errorMessage, true);
        }

        /// <summary>
        /// Only the OsmAsSource connection is ended here. Any error while ending it is swallowed,
        /// because the write outcome is already decided.
        /// </summary>
        private async void CloseConnection()
        {
            if (_appConfigurationService.GetConnectionType() == ConnectionType.OsmServer)
            {
                var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
                try
                {
                    await Task.Run(() =>
                    {
                        connectionService.EndConnection(true);
                    });
                }
                catch
                {
                }
            }
        }

        private async void CloseDialog()
        {
            await CloseCommand();
        }

        #endregion
    }
}
