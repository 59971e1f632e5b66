using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Exceptions;
using Application.Core.Interfaces.SerialPort;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Navigation;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Jallanor;
using System;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.Utils;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using MvvmCross;
using Application.Core.Factories;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	/// <summary>
	/// Reads a full configuration or smart-device data behind one progress dialog. The dialog is
	/// reused across attempts, and its ShowRetry flag tells whether it is already on screen.
	/// </summary>
	public class ReadConfigurationViewModel : BaseViewModel, IContextChecker
	{
		private readonly IDataContext _context;
		private readonly IMemoryMapService _memoryMapService;
		private readonly IAppConfigurationService _appConfigurationService;
		private readonly IEventMonitoringService _eventService;
		private readonly ISerialPortChecker _serialPortChecker;
		private readonly IConnectionService _connectionService;
		private readonly IDeviceService _deviceService;
		private readonly IConfigurationService _configurationService;
		private ICollection<SectionValue> _smartDeviceReadData;
		private uint _smartDeviceReadId;
		private ICollection<int> _smartDeviceAdvancedIds;
		private bool _isFirstTryOsmPassword = true;
		private readonly ProgressDialogViewModel _progressDialog;
		private bool _codeError;
		private bool _deviceTemporarilyBlocked;
		private bool _caughtCancellation;
		private bool _isFirstTry;
		private DeviceModules _readDeviceRequiredModules;

		public override string Title => Resource.ReadConfiguration;

		public ReadConfigurationViewModel(IAppConfigurationService appConfigurationService, IDataContext context, IMemoryMapService memoryMapService, IEventMonitoringService eventService,
			ISerialPortChecker serialPortChecker, IConnectionService connectionService, IDeviceService deviceService, IConfigurationService configurationService)
		{
			_serialPortChecker = serialPortChecker;
			_connectionService = connectionService;
			_appConfigurationService = appConfigurationService;
			_context = context;
			_memoryMapService = memoryMapService;
			_configurationService = configurationService;
			_eventService = eventService;
			_connectionService = connectionService;
			_deviceService = deviceService;

			// The dialog is built once here. The first step is marked current because the failure
			// paths look up the current step with First, which throws if none is marked.
			_progressDialog = Mvx.IoCProvider.IoCConstruct<ProgressDialogViewModel>();
			_progressDialog.Title = Resource.ReadConfiguration;
			_progressDialog.CancelText = Resource.Cancel1;
			_progressDialog.Steps = _connectionService.GetConnectionSteps(ConnectionTaskType.Disconnected).ToProgressSteps();
			_progressDialog.Steps.First().IsCurrent = true;
		}

		public async void ReadCommand()
		{
			await StartReadConfigurationCommand();
		}
		
		public async void ReadSmartCommand()
		{
			await StartReadSmartDevice(_smartDeviceReadId, _smartDeviceAdvancedIds);
		}

		/// <summary>
		/// Returns an empty list when the configuration port is busy. Otherwise it returns what the
		/// read stored, which stays empty on failure or cancel because the list is reset before
		/// reading.
		/// </summary>
		public async Task<ICollection<SectionValue>> StartReadSmartDevice(uint id, ICollection<int> smartDeviceAdvancedIds, int? mode = null)
		{
			_isFirstTryOsmPassword = true;
			_caughtCancellation = false;
			_isFirstTry = true;
			if (_serialPortChecker.IsConfigurationPortInUse)
			{
				await DialogAssistant.ShowInfoDialog(_navigationService, null, Resource.DeviceIsOccupied,
						Resource.ReadConfiguration, false);
				return new List<SectionValue>();
			}

			_progressDialog.Title = Resource.ReadDevice;
			_progressDialog.Steps = _connectionService.GetConnectionSteps(ConnectionTaskType.ReadingSmart).ToProgressSteps();
			_progressDialog.Steps.First().IsCurrent = true;

			_progressDialog.Mode = mode;
			// Kept in fields so that a retry through ReadSmartCommand repeats the same read.
			_smartDeviceReadId = id;
			_smartDeviceAdvancedIds = smartDeviceAdvancedIds;
			_smartDeviceReadData = new List<SectionValue>();

			// On a retry the dialog is still open, so it is only navigated to on the first
			// attempt.
			if (!_progressDialog.ShowRetry)
			{
				await _navigationService.Navigate(_progressDialog);
			}
			_progressDialog.ShowRetry = false;

			// Each attempt gets a new token source, because a cancelled source cannot be reset.
			_progressDialog.TokenSource = new CancellationTokenSource();
			var token = _progressDialog.TokenSource.Token;

			_progressDialog.Reset();
			bool result = false;
			try
			{
				// The continuation uses the same token. If cancelled, the continuation itself is
				// cancelled, and awaiting it raises the TaskCanceledException handled below.
				await Task.Run(async () => result = await TryReadConfiguration(_progressDialog, true), token).ContinueWith(async t =>
				{
					if (token.IsCancellationRequested | result)
					{
						_progressDialog.ShowRetry = false;
						await _progressDialog.CloseCommand();
					}
					else
					{
						// Failure keeps the dialog open, marks the current step failed and offers
						// a retry of the same read.
						_progressDialog.Steps.First(s => s.IsCurrent).IsFailed = true;

						_progressDialog.ShowRetry = true;
						_progressDialog.RetryAction = ReadSmartCommand;
					}
				}, token).Unwrap();
			}
			catch (TaskCanceledException)
			{
				_caughtCancellation = true;
				_progressDialog.ShowRetry = false;
				_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.OperationWasCancelled)));
				await _progressDialog.CloseCommand();
			}
			finally
			{
				// Runs after success, failure and cancellation alike. CloseConnection only acts on
				// TCP links.
				CloseConnection();
			}
			return _smartDeviceReadData;
		}

		public async Task<bool> StartReadConfigurationCommand()
		{
			// Decides whether a failed read reports an initialization failure or restores the
			// previous device context.
			var fromStartView = WindowHelper.InStartView;
			_isFirstTryOsmPassword = true;
			_caughtCancellation = false;
			_isFirstTry = true;
			// Cleared so a failed read cannot leave modules from an earlier device for the check
			// below.
			_readDeviceRequiredModules = new DeviceModules();
			if (_serialPortChecker.IsConfigurationPortInUse)
			{
				await DialogAssistant.ShowInfoDialog(_navigationService, default, Resource.DeviceIsOccupied,
					Resource.ReadConfiguration, false);
				return false;
			}

			if (!_progressDialog.ShowRetry)
			{
				await _navigationService.Navigate(_progressDialog);
			}
			_progressDialog.ShowRetry = false;

			_progressDialog.TokenSource = new CancellationTokenSource();
			var token = _progressDialog.TokenSource.Token;

			_progressDialog.Reset();
			// The clone is taken before reading, because a successful read replaces
			// CurrentContext. From the start view there is nothing to keep, so it is null.
			IDevice backupDeviceContext = fromStartView ? null : _deviceService.GetDeviceClone(_context.DeviceContext ?? _context.CurrentContext);
			bool result = false;
			try
			{

				await Task.Run(async () => result = await TryReadConfiguration(_progressDialog), token).ContinueWith(async t =>
				{
					if (token.IsCancellationRequested || result)
					{
						_progressDialog.ShowRetry = false;
						await _progressDialog.CloseCommand();
					}
					else
					{
						_progressDialog.Steps.First(s => s.IsCurrent).IsFailed = true;

						_progressDialog.ShowRetry = true;
						_progressDialog.RetryAction = ReadCommand;
					}

					if (result)
					{
						// On devices with extension modules, success becomes a warning when the
						// read configuration needs modules the device lacks.
						if (_context.CurrentContext.Properties.Support.ExtensionModules)
						{
							var contains = _context.CurrentContext.Modules.ContainsAll(_readDeviceRequiredModules);
							_messenger.Publish(new SnackBarMessage(this, contains
								? SnackBarMessageFactory.CorrectMessage(Resource.ConfigurationWasReadSuccessfully)
								: SnackBarMessageFactory.WarringMessage(Resource.ConfigurationUsesExtensionModulesNotPresent)
								));
						}
						else
						{
							_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(Resource.ConfigurationWasReadSuccessfully)));
						}
					}
				}, token).Unwrap();
			}
			catch (TaskCanceledException)
			{
				_caughtCancellation = true;
				_progressDialog.ShowRetry = false;
				_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.OperationWasCancelled)));
				await _progressDialog.CloseCommand();
			}
			finally
			{
				CloseConnection();
			}

			if (!result)
			{
				if (fromStartView)
				{
					_messenger.Publish(new ConfigurationFailedToInitializeMessage(this));	
				}
				// A failed read puts back the context saved before reading; from the start view
				// this sets it to null.
				_context.DeviceContext = backupDeviceContext;
			}
			else
			{
				_messenger.Publish(new ConfigurationFullyInitializedMessage(this));	
			}
			return result;
		}

		/// <summary>
		/// Returns true only when the read ends without an exception. Each known exception shows
		/// its own message and returns false. Cancellation returns false with no message.
		/// </summary>
		private Task<bool> TryReadConfiguration(ProgressDialogViewModel viewModel, bool readSmart = false)
		{
			var t = Task.Run(() =>
			{
				try
				{
					if (readSmart)
					{
						ReadSmartDevice(viewModel, _progressDialog.TokenSource.Token);
					}
					else
					{
						ReadConfiguration(viewModel, _progressDialog.TokenSource.Token);
					}

					// Keeps the finished progress on screen for a second before the dialog closes.
					Thread.Sleep(1000);
					return true;
				}
				catch (DeviceNotOrWrongDeviceTypeException)
				{
					// Only a snackbar here; the caller still marks the current step failed, since
					// the result is false.
					_messenger.Publish(new SnackBarMessage(this, Application.Core.Factories.SnackBarMessageFactory.AlertMessage(Resource.FillDeviceTypeInSettings)));
				}
				catch (ConnectionException)
				{
					viewModel.Steps.First(s => s.IsCurrent).IsFailed = true;
				}
				catch (NoSignalException)
				{
					// Dialogs are dispatched without awaiting, so the worker returns false at
					// once.
					AsyncDispatcher.ExecuteOnMainThreadAsync(async () => await DialogAssistant.ShowInfoDialog(_navigationService, null, Resource.PleaseStartCommunication, Resource.ReadConfiguration, false));
					viewModel.Steps.First(s => s.IsCurrent).IsFailed = true;
				}
				catch (OperationCanceledException)
				{}
				catch (WrongCodeException)
				{
					// The next code request asks the user instead of using the stored code.
					_codeError = true;
					return TryReadConfiguration(viewModel, readSmart).Result;
				}
				catch (DeviceTemporarilyBlockedException)
				{
					_codeError = true;
					_deviceTemporarilyBlocked = true;
					return TryReadConfiguration(viewModel, readSmart).Result;
				}
				catch (DeviceUnsupportedByMobileApplicationException ex)
				{
					AsyncDispatcher.ExecuteOnMainThreadAsync(async () => await DialogAssistant.ShowInfoDialog(_navigationService, null, string.Format(Resource.ReadAppUpdate, ex.DeviceType.ProductName), Resource.Important, false));
					viewModel.Steps.First(s => s.IsCurrent).IsFailed = true;
				}
				catch (ConfigurationVersionUnsupportedByMobileAppException)
				{
					AsyncDispatcher.ExecuteOnMainThreadAsync(async () => await DialogAssistant.ShowInfoDialog(_navigationService, null, Resource.AppUpdate, Resource.Important, false));
					viewModel.Steps.First(s => s.IsCurrent).IsFailed = true;
				}
				catch (AccessCodeUnsupportedByMobileAppException)
				{
					AsyncDispatcher.ExecuteOnMainThreadAsync(async () => await DialogAssistant.ShowInfoDialog(_navigationService, null, Resource.UpdateArduinoLecturer, Resource.Important, false));
					viewModel.Steps.First(s => s.IsCurrent).IsFailed = true;
				}
				catch (Exception)
				{
					AsyncDispatcher.ExecuteOnMainThreadAsync(async () => await DialogAssistant.ShowInfoDialog(_navigationService, null, readSmart ? Resource.ReadSmartDeviceError : Resource.ReadError, readSmart ? Resource.ReadSmartDevice : Resource.ReadConfiguration, false));
					viewModel.Steps.First(s => s.IsCurrent).IsFailed = true;
				}
				return false;
			}, _progressDialog.TokenSource.Token);

			return t;
		}
		
		/// <summary>
		/// Builds the callbacks the connection service calls during a read. Prompts run on the main
		/// thread. The token passed in only cancels prompt navigation; the read itself uses the
		/// dialog's token source.
		/// </summary>
		private ReadMemoryInputModel GetBasicConnectionFeedbackModel(ProgressDialogViewModel viewModel, CancellationToken token)
		{
			return new ReadMemoryInputModel
			{
				Mode = viewModel.Mode,
				Token = viewModel.TokenSource.Token,
				IsFirstTryConnection = _isFirstTry,
				ConnectionFeedback = new ConnectionFeedbackModel
				{
					UpdateDeviceSteps = (e) => viewModel.SetVisibilityForDevice(e),
					UpdateStepNumber = (e) => viewModel.CurrentStep = e,
					ChangeProgressValue = e => viewModel.Progress = e,
					ReceivedMessageFromDevice = () =>
					{
					},
					GetSnapCode = async serialNumber =>
					{
						// When _codeError is set, the stored service or installer code is skipped
						// and the user is asked for one.
						var code = _codeError ? (string) null : _appConfigurationService.GetServiceOrInstallerCode(serialNumber);
						if (code == null)
						{
							await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
							{
								var inputParams = new PasswordDialogParams
								{
									SerialNumber = serialNumber.ToString(),
									IsFirstTry = _isFirstTry,
									DialogType = _deviceTemporarilyBlocked ? PasswordDialogType.DeviceTemporarilyBlocked : PasswordDialogType.Device
								};
								var passwordViewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
								var output = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(passwordViewModel, inputParams, cancellationToken: token);
								// Dismissing the prompt cancels the whole read and closes the
								// progress dialog; the returned code stays null.
								if (output == null)
								{
									viewModel.TokenSource.Cancel();
									await viewModel.CloseCommand();
								}
								else
								{
									code = output.DeviceCode;
								}
								_isFirstTry = false;
							}, true);
						}
						// Both flags are cleared after every request, so each affects one prompt
						// only.
						_codeError = false;
						_deviceTemporarilyBlocked = false;
						return code;
					},
					GetOsmData = async ex =>
					{
						// Describes the previous failure in the prompt; any other or null
						// exception gives empty text.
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

						OsmDataModel result = null;
						await AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
						{
							var inputParams = new PasswordDialogParams
							{
								DialogType = PasswordDialogType.Osm,
								IsFirstTry = _isFirstTry,
								SerialNumber = _appConfigurationService.GetOsmSerial(),
								DeviceCode = _appConfigurationService.GetOsmDeviceCode(),
								DeviceType = _appConfigurationService.GetOsmDeviceType()
							};
							var passwordViewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
							passwordViewModel.ExtraInfo = extraInfo;
							var output = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(passwordViewModel, inputParams, cancellationToken: token);
							if (output == null)
							{
								// Dismissing cancels the read and the callback returns null.
								viewModel.TokenSource.Cancel();
							}
							else
							{
								result = new OsmDataModel
								{
									DeviceCode = output.DeviceCode,
									SerialNumber = output.SerialNumber,
									Devicetype = output.DeviceType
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
							var inputParams = new PasswordDialogParams
							{
								DialogType = PasswordDialogType.OsmPassword,
								IsFirstTry = _isFirstTryOsmPassword,
								Password = _appConfigurationService.GetOsmPassword()
							};
							var passwordViewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
							var output = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(passwordViewModel, inputParams, cancellationToken: token);
							if (output == null)
							{
								viewModel.TokenSource.Cancel();
							}
							else
							{
								result = output.Password;
							}
							// Tracked apart from _isFirstTry so the password prompt has its own
							// first-try state. Both are reset when a read starts.
							_isFirstTryOsmPassword = false;
						}, true);
						return result;
					}
				}
			};
		}
		
		private void ReadSmartDevice(ProgressDialogViewModel viewModel, CancellationToken token)
		{
			var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
			var inputModel = GetBasicConnectionFeedbackModel(viewModel, token);
			_smartDeviceReadData = connectionService.ReadSmartDeviceData(inputModel, _smartDeviceReadId, _smartDeviceAdvancedIds);
		}

		private void ReadConfiguration(ProgressDialogViewModel viewModel, CancellationToken token)
		{
			var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();
			var inputModel = GetBasicConnectionFeedbackModel(viewModel, token);
			var device = connectionService.ReadConfiguration(inputModel);

			// Stops here so a device returned after a cancel never replaces the current context.
			token.ThrowIfCancellationRequested();

			if (device != null)
			{
				var events = _eventService.GetEvents(device);
				var observableDevice = ObservableDeviceFactory.Create(device, events);

				try
				{
					// The serialize and deserialize round trip runs before any context is
					// assigned, so if it throws, the existing context is left as it was.
					byte[] serialized = _memoryMapService.Serialize(device.Config);
					_memoryMapService.Deserialize(serialized, false, default(DeviceType));

					_context.CurrentContext = device;
					_context.ObservableDevice = observableDevice;
					_readDeviceRequiredModules = _deviceService.GetConfigRequiredModules(device);
					_configurationService.PublishNewConfiguration(new ConfigurationLoadedMessage(this, false, true, false));
				}
				catch
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Adds one channel per fitted module, and only when no channel of that type exists, so
		/// repeated calls add no duplicates. Ethernet and Wi-Fi get priority 1 and cellular gets 2.
		/// </summary>
		private void AddConnectionChannelsBasingOnModules(IDevice originalDevice, IObservableDevice observableDevice)
		{
			if (originalDevice.Modules.Contains(DeviceModule.ETH_PHY))
			{
				if (observableDevice.MonitoringChannels.All(c => c.Type != ChannelType.Ethernet))
				{
					observableDevice.MonitoringChannels.Add(new EthernetChannel { Priority = 1 });
				}
			}

			if (originalDevice.Modules.Contains(DeviceModule.GSM_MODEM))
			{
				if (observableDevice.MonitoringChannels.All(c => c.Type != ChannelType.CellularNetwork))
				{
					observableDevice.MonitoringChannels.Add(new CellularNetworkChannel { Priority = 2 });
				}
			}

			if (originalDevice.Modules.Contains(DeviceModule.WIFI_MODEM))
			{
				if (observableDevice.MonitoringChannels.All(c => c.Type != ChannelType.Wifi))
				{
					observableDevice.MonitoringChannels.Add(new WifiChannel { Priority = 1 });
				}
			}
		}

		/// <summary>
		/// Only TCP connections are ended. Errors while ending are ignored, and because the method
		/// is async void, callers do not wait for it.
		/// </summary>
		private async void CloseConnection()
		{
			if (_appConfigurationService.GetConnectionType() == ConnectionType.OsmServer)
			{
				var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();

				try
				{
					await Task.Run(() => connectionService.EndConnection(true));
				}
				catch
				{
				}
			}
		}
	}
}
