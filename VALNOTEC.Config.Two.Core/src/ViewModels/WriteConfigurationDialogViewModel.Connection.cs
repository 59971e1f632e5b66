/*
 * Sets up the configuration write dialog and runs one guarded write attempt. The constructor
 * stores the injected services and builds the code field, the write header and one checkbox per
 * part that can be written. It then resolves its own progress dialog from the MvvmCross container
 * before building groups and actions. TryWriteCommand picks a write routine by task type and turns
 * each failure into a retry, a silent false or a message in the progress dialog. On code failures
 * it sets _codeError, plus _deviceTemporarilyBlocked when the device is blocked, before trying
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Emi.Emi300Models.EmiUsers;
using Application.Core.Exceptions;
using Application.Core.Interfaces.SerialPort;
using Application.Core.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Construction of the write dialog and the guarded run of one write attempt.
    /// </summary>
    public partial class WriteConfigurationDialogViewModel
    {
        /// <summary>
        /// Defaults to Write, the only value the enum declares. It decides the progress dialog
        /// title.
        /// </summary>
        private readonly WriteConfigurationDialogType _dialogType;

        public WriteConfigurationDialogViewModel(
            IDataContext context,
            IAppConfigurationService appConfigurationService,
            IConfigurationService configurationService,
            ISerialPortChecker serialPortChecker,
            IDeviceService deviceService,
            IFirmwareService firmwareService,
            ISnapService snapService,
            WriteConfigurationDialogType dialogType = WriteConfigurationDialogType.Write)
        {
            _dialogType = dialogType;
            _context = context;
            _appConfigurationService = appConfigurationService;
            // Both fields hold the same service instance.
            _appConfiguration = appConfigurationService;
            _configurationService = configurationService;
            _serialPortChecker = serialPortChecker;
            _deviceService = deviceService;
            _firmwareService = firmwareService;
            _snapService = snapService;
            // Created once here and cleared by TryWriteCommand at the start of every attempt, so
            // warnings never carry over between attempts.
            _warnings = new List<string>();

            // The code field accepts the service or installer code of the connected device; the
            // label is switched to the device access code for OSM connections when the view
            // appears.
            _serviceOrInstallerCode = new PasswordTextListItemModel((int)MMCodes.ServiceCode)
            {
                Hint = Resource.EnterCode,
                Text = Resource.ServiceOrInstallerCode,
                IsVisible = true,
                CanPeek = true,
                ValueRegexAction = Functions.IsCodeText
            };

            _writeSettingsGroup = new HeaderListItemModel
            {
                Text = Resource.WriteConfiguration,
                IsVisible = true
            };

            // Every part starts visible. Whether a part is checked is not set here.
            _isUsersWritten = new CheckableListItemModel { Text = Resource.Users, IsVisible = true };
            _isDevicesWritten = new CheckableListItemModel { Text = Resource.Devices, IsVisible = true };
            _isConfigWritten = new CheckableListItemModel { Text = Resource.Configuration, IsVisible = true };
            _isSmartHomeWritten = new CheckableListItemModel { Text = Resource.SmartHomeConfiguration, IsVisible = true };
            _isTimeWritten = new CheckableListItemModel { Text = Resource.ChangeTime, IsVisible = true };

            // IoCConstruct builds a new instance with its dependencies resolved from the
            // container, so each write dialog has its own progress dialog.
            _progressDialog = Mvx.IoCProvider.IoCConstruct<ProgressDialogViewModel>();
            _progressDialog.Title = _dialogType == WriteConfigurationDialogType.Write ? Resource.WriteConfiguration : Title;
            _progressDialog.CancelText = Resource.Cancel1;

            InitializeGroups();
            AddActions();
        }

        /// <summary>
        /// Runs one write of the given kind on the calling thread. A rejected code or a blocked
        /// device asks for the code again and retries; other failures are shown in the progress
        /// dialog and return false. Failures after a cancellation return false without a message,
        /// because the cancel path closes the dialogs.
        /// </summary>
        private async Task<bool> TryWriteCommand(ProgressDialogViewModel viewModel, ConnectionTaskType taskType)
        {
            // Captured before the write starts. The failure branches test its token to tell a
            // cancellation apart from a real error.
            var tokenSource = viewModel.TokenSource;
            _warnings.Clear();
            try
            {
                // Only the two smart home task types have their own routines. Every other
                // ConnectionTaskType goes through WriteConfiguration.
                switch (taskType)
                {
                    case ConnectionTaskType.UpdateSmartHomeConfiguration:
                        WriteSmartDevice(viewModel, tokenSource);
                        break;
                    case ConnectionTaskType.TestSmartHomeSceneScriptRemotely:
                        WriteSmartScene(viewModel, tokenSource);
                        break;
                    default:
                        WriteConfiguration(viewModel, tokenSource);
                        break;
                }

                // Keeps the finished progress on screen for a second before the dialog closes.
                Thread.Sleep(1000);
                return true;
            }
            catch (OperationCanceledException)
            {
                // A cancellation returns false with no message and no retry.
                return false;
            }
            catch (WrongCodeException ex)
            {
                _logger.Error($"Wrong code {ex}");
                _codeError = true;
                // _codeError is set before the nested call. Each further rejected code adds one
                // more nested call, until an attempt ends some other way.
                return await TryWriteCommand(viewModel, taskType);
            }
            catch (DeviceTemporarilyBlockedException ex)
            {
                _logger.Error($"Device temporarily blocked {ex}");
                _codeError = true;
                // Also sets _codeError, so a blocked device takes the same code re-entry path,
                // with this flag marking the cause.
                _deviceTemporarilyBlocked = true;
                return await TryWriteCommand(viewModel, taskType);
            }
            catch (WrongDeviceTypeException ex)
            {
                if (tokenSource.Token.IsCancellationRequested)
                    return false;

                // The log records both the correct and the wrong type carried by the exception.
                _logger.Error($"Wrong device type [{ex.CorrectType} - {ex.WrongType}] {ex}");
                DisplayErrorMessage(Resource.WrongDeviceType);
            }
            catch (NotSupportedDeviceException ex)
            {
                if (tokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Device is not supported {ex}");
                DisplayErrorMessage(Resource.DeviceIsNotSupported);
            }
            catch (SerialPortException ex)
            {
                if (tokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Cannot start connection on selected port {ex}");
                DisplayErrorMessage(Resource.PortConnectionFailed);
            }
            catch (ConnectionException ex)
            {
                if (tokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Connection failed {ex}");
                DisplayErrorMessage(Resource.ConnectionFailed);
            }
            catch (Exception ex)
            {
                // Any exception not matched by the catches above lands here. C# tries catches in
                // order, and this general catch must stay last, or the specific ones after it
                // would be unreachable.
                if (tokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Problem with writing configuration {ex}");
                DisplayErrorMessage(Resource.SavingConfigurationFailed);
            }

            // Reached only after one of the branches that show a message. A finished write returns
            // inside the try.
            return false;
        }
    }
}
