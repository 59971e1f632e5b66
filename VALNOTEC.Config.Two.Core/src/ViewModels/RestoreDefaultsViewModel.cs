using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.DataContext;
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
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using MvvmCross;
using MvvmCross.Base;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Screen flow: refuse OSM server links and a busy configuration port, find the connected
    /// device, ask for confirmation, then write the device's blank image with progress and retry.
    /// </summary>
    public class RestoreDefaultsViewModel : BaseViewModel
    {
        private IConnectionService _connectionService;
        private readonly IEmiService _emiService;
        private readonly IDeviceService _deviceService;
        private readonly ISerialPortChecker _serialPortChecker;
        private readonly IAppConfigurationService _appConfigurationService;
        private readonly IAssetsService _assetsService;
        private readonly IDataContext _context;
        private readonly IConfigurationService _configurationService;
        private RestoreDefaultsDialogViewModel _restoreDefaultsDialogViewModel;
        private readonly ProgressDialogViewModel _progressDialog;
        private bool _codeError;
        private bool _deviceTemporarilyBlocked;
        private bool _isFirstTry;
        private DeviceType _deviceType;
        private SnapConnectionService _snapConnection;

        public override string Title => Resource.RestoringDefaults;

        public RestoreDefaultsViewModel(IEmiService emiService,
                                        IAssetsService assetsService, 
                                        IAppConfigurationService appConfigurationService, 
                                        IDeviceService deviceService,
                                        ISerialPortChecker serialPortChecker,
                                        IDataContext context,
                                        IConnectionService connectionService,
                                        IConfigurationService configurationService)
        {
            _emiService = emiService;
            _appConfigurationService = appConfigurationService;
            _deviceService = deviceService;
            _assetsService = assetsService;
            _context = context;
            _serialPortChecker = serialPortChecker;
            _connectionService = connectionService;
            _configurationService = configurationService;
          
            // One progress dialog is built per view model and reused across retries. CannotCancel
            // starts true, so cancelling is only offered once an attempt has failed.
            _progressDialog = Mvx.IoCProvider.IoCConstruct<ProgressDialogViewModel>();
            _progressDialog.Title = Resource.RestoringDefaults;
            _progressDialog.CancelText = Resource.Cancel1;
            _progressDialog.CannotCancel = true;
        }
         
        public async Task<bool> RestoreDefaultsCommand()
        {
            if (_appConfigurationService.GetConnectionType() == ConnectionType.OsmServer)
            {
                await DialogAssistant.ShowInfoDialog(base._navigationService, null, Resource.RestoreDefaultsOsmServerConnectionNotSupported, Resource.RestoringDefaults, false);
                return false;
            }

            if (_serialPortChecker.IsConfigurationPortInUse)
            {
                await DialogAssistant.ShowInfoDialog(base._navigationService, null, Resource.DeviceIsOccupied, Resource.RestoringDefaults, false);
                return false;
            }

            // Resolved again on every run instead of using the injected instance, so the steps and
            // connected device come from the current registration.
            _connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
            _progressDialog.Steps = _connectionService.GetConnectionSteps(ConnectionTaskType.ReadConfigurationBeforeDefaultsRestoral).ToProgressSteps();
            // A step is marked current before any feedback arrives, so the failure handler's
            // First(s => s.IsCurrent) has a step to find.
            _progressDialog.Steps.First().IsCurrent = true;

            _snapConnection = _connectionService as SnapConnectionService;
            // Reset on each run. The password dialog receives it, and it is cleared after the
            // first prompt.
            _isFirstTry = true;
            
            _restoreDefaultsDialogViewModel = Mvx.IoCProvider.IoCConstruct<RestoreDefaultsDialogViewModel>();
            _restoreDefaultsDialogViewModel.Title = Resource.RestoringDefaults;
            // With no connected device this casts 0, which the check below must treat as
            // DeviceType.None.
            _deviceType = (DeviceType) (_snapConnection.GetConnectedDevice()?.Type ?? 0);

            if (_deviceType == DeviceType.None)
            {
                await DialogAssistant.ShowInfoDialog(base._navigationService, null, Resource.ConnectionFailed, Resource.RestoringDefaults, false);
                return false;
            }

            //Create dialog
            var deviceProductName = _deviceType.EnumDescriptionToString();
            _restoreDefaultsDialogViewModel.ConfirmationMessage = string.Format(Resource.RestoreDefaultsConfirmationTemplate, deviceProductName);

            var answer = await _navigationService.Navigate<bool>(_restoreDefaultsDialogViewModel);

            var result = false;
            if(answer)
            {
                result = await StartRestoreDefaultsCommand();
            }
            // True only when the user confirmed and the write succeeded. Declining never opens the
            // progress dialog.
            return answer && result;
            
        }
        /// <summary>
        /// Matches the dialog's RetryAction delegate. The attempt's result is discarded here.
        /// </summary>
        private  async  void RestoreDefaultsRetry()
        {
            await StartRestoreDefaultsCommand();
        }

        private async Task<bool> StartRestoreDefaultsCommand()
        {
            // During a retry the dialog is already showing with ShowRetry set, so navigation
            // happens only on the first attempt.
            if (!_progressDialog.ShowRetry)
            {
                await _navigationService.Navigate(_progressDialog);
            }

            _progressDialog.ShowRetry = false;
            _progressDialog.CannotCancel = true;
            // A new source for every attempt, because a cancelled CancellationTokenSource stays
            // cancelled.
            _progressDialog.TokenSource = new CancellationTokenSource();
            var token = _progressDialog.TokenSource.Token;
            _progressDialog.Reset();

            var result = false;
            try
            {
               await Task.Run(async () =>
                {
                    result = await TryRestoreDefaults(_progressDialog);
                }, token).ContinueWith(async t =>
                    {
                        // Success and cancellation both close the dialogs. Cancellation includes
                        // dismissing the PIN prompt. Any other outcome marks the current step
                        // failed and enables retry and cancel.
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
                            _progressDialog.CannotCancel = false;
                            _progressDialog.RetryAction = RestoreDefaultsRetry;
                        }

                        if (result)
                        {
                            _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(Resource.DefaultsRestoralSuccessful)));
                            // The device now holds defaults, so the configuration service is
                            // flagged to read it again.
                            _configurationService.ConfigurationReRead = true;
                        }
                    }
               , token).Unwrap();
            }
            catch (TaskCanceledException)
            {
                _progressDialog.ShowRetry = false;
                _messenger.Publish(new SnackBarMessage(this,SnackBarMessageFactory.AlertMessage(Resource.OperationWasCancelled)));
                await _progressDialog.CloseCommand();
                await CloseCommand();
            }
            finally
            {
                // The link is ended after every attempt, whether it succeeded, failed or was
                // cancelled.
                CloseConnection();
            }

            return result;
        }

        /// <summary>
        /// Returns true only if the write completes without throwing. Failures that occur after
        /// cancellation return false without an error message, because the cancel path closes the
        /// dialogs.
        /// </summary>
        private async Task<bool> TryRestoreDefaults(ProgressDialogViewModel viewModel)
        {
            try
            {
                RestoreDefaults(viewModel, viewModel.TokenSource.Token);
                return true;
            }
            catch (WrongDeviceTypeException ex)
            {
                if (viewModel.TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Wrong device type [{ex.CorrectType} - {ex.WrongType}] {ex}");
                _progressDialog.DisplayErrorInfo(Resource.WrongDeviceType, true);
            }
            catch (SerialPortException ex)
            {
                if (viewModel.TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Cannot start connection on selected port {ex}");
                _progressDialog.DisplayErrorInfo(Resource.PortConnectionFailed, true);
            }
            catch (ConnectionException ex)
            {
                if (viewModel.TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Connection failed {ex}");
                _progressDialog.DisplayErrorInfo(Resource.ConnectionFailed, true);
            }
            catch (WrongCodeException ex)
            {
                _logger.Error($"Wrong pin code {ex}");
                // Forces the next code request to prompt the user instead of reusing the stored
                // code. Each rejected code leads to another prompt and another attempt.
                _codeError = true;
                return await TryRestoreDefaults(viewModel);
            }
            catch (DeviceTemporarilyBlockedException ex)
            {
                _logger.Error($"Device temporarily blocked {ex}");
                _codeError = true;
                // Switches the next prompt to the Info dialog type.
                _deviceTemporarilyBlocked = true;
                return await TryRestoreDefaults(viewModel);
            }
            catch (Exception ex)
            {
                if (viewModel.TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Problem with restoring defaults {ex}");
                _progressDialog.DisplayErrorInfo(Resource.ProblemWithRestoringDefaults, true);
            }

            return false;
        }

        private void RestoreDefaults(ProgressDialogViewModel viewModel, CancellationToken token)
        {
            // The blank image's file name comes from a factory-built blank device of the same
            // type. The asset text is deserialized into the device that is written.
            var fileName = DeviceFactory.GetBlankDevice(_deviceType, true).Properties.BlankFileName;
            var blankDevice = _assetsService.GetResourceTextAssets(fileName);
            var device = _deviceService.DeserializeDevice(_deviceType, blankDevice);
            
            _connectionService.RestoreDefaults(new WriteMemoryInputModel
            {
                Token = viewModel.TokenSource.Token,
                Device = device,
                ConnectionFeedback = new ConnectionFeedbackModel
                {
                    UpdateStepNumber = e =>
                    {
                        viewModel.CurrentStep = e;
                    },
                    ChangeProgressValue = e =>
                    {
                        viewModel.Progress = e;
                    },
                    ReceivedMessageFromDevice = () => { },
                    GetSnapCode = async serialNumber =>
                    {
                        // The stored service or installer code is used unless the previous code
                        // was rejected. A null code falls through to the prompt.
                        var code = _codeError ? null : _appConfigurationService.GetServiceOrInstallerCode(serialNumber);
                        if (code == null)
                        {
                            // The password dialog is a UI navigation, so it runs on the main
                            // thread.
                            await Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(
                                async () =>
                                {
                                    var p = new PasswordDialogParams
                                    {
                                        SerialNumber = serialNumber.ToString(),
                                        IsFirstTry = _isFirstTry,
                                        DialogType = _deviceTemporarilyBlocked ? PasswordDialogType.Info : PasswordDialogType.StandardService
                                    };
                                    var vm = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                                    var result = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(vm, p, null, token);

                                    if (result?.DeviceCode == null)
                                    {
                                        // A dismissed dialog, or one with no code, cancels the
                                        // whole operation and closes the progress dialog. Null is
                                        // then returned as the code.
                                        viewModel.TokenSource.Cancel();
                                        await viewModel.CloseCommand();
                                    }
                                    else
                                    {
                                        code = result.DeviceCode;
                                    }

                                    _isFirstTry = false;
                                }, true);
                        }

                        // Cleared after every request, so only the request right after a rejection
                        // forces a prompt.
                        _codeError = false;
                        _deviceTemporarilyBlocked = false;
                        return code;
                    }
                }
            });
        }

        /// <summary>
        /// Only OsmServer connections are ended here. Any exception from ending the link is swallowed.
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
                } // ReSharper disable once EmptyGeneralCatchClause
                catch
                {
                }
            }
        }
    }
}
