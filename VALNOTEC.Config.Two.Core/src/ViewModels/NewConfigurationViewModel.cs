using System.Collections.Generic;
using VALNOTEC.Config.Two.Core.Managers.WindowManager;
using System;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Device.CpxDevice.Models;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using Application.Core.Services;
using Application.Core.DataContext;
using Application.Core.Events.DeviceEvents;
using Application.Core.Exceptions;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.ViewModels.Dialogs;
using Application.Core.Resources;
using Application.Core.Factories;
using Application.Core.Jallanor.DocumentParser.HtmlToRichParser;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.MvvmApp.Utils;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class NewConfigurationViewModel : BaseDialogViewModel, IContextChecker
    {
        #region Fields

        private IEnumerable<IDevice> _controlPanels;

        private IEnumerable<IDevice> _transmitters;

        private readonly IDeviceService _deviceService;
        
        private readonly IDataContext _context;

        private readonly IEventMonitoringService _eventService;

        private readonly IAssetsService _assetsService;

        private readonly IConfigurationService _configurationService;
        
        #endregion

        #region Properties

        public override string Title => Resource.NewConfiguration;

        public IEnumerable<IDevice> ControlPanels
        {
            get => _controlPanels;
            set => SetProperty(ref _controlPanels, value);
        }

        public IEnumerable<IDevice> Transmitters
        {
            get => _transmitters;
            set => SetProperty(ref _transmitters, value);
        }
        
        public event Action CreatedConfiguration;
        
        #endregion
        
        private readonly IDevice DefaultDevice = new Cpx300w();
        
        public NewConfigurationViewModel(IDataContext context,
            IAssetsService assetsService, 
            IDeviceService deviceService, 
            IEventMonitoringService eventService,
            IConfigurationService configurationService)
        {
            _assetsService = assetsService;
            _context = context;
            _deviceService = deviceService;
            _eventService = eventService;
            _configurationService = configurationService;
            
            InitializeDevicesGroups();
        }

        #region Commands

        public async void NewConfigurationCommand(IDevice selectedDevice)
        {
            // Captured before the try, so the failure handlers use the start-view state from when
            // the command began, not from after a partial load.
            bool startViewOpen = WindowHelper.InStartView;
            bool noDeviceSelected = selectedDevice == null;
            // A null selection falls back to the Cpx300w blank. That path also skips the success
            // snackbar and leaves this dialog open.
            if(noDeviceSelected) selectedDevice = DefaultDevice;
            try
            {
                string emptyConfigPath = selectedDevice.Properties.BlankFileName;
                string xmlString = _assetsService.GetResourceTextAssets(emptyConfigPath);
                IDevice newDevice = _deviceService.DeserializeDevice(selectedDevice.Type, xmlString);
                _context.CurrentContext = newDevice;
                MonitoringEventGroupsModel eventModel = _eventService.GetEvents(newDevice);
                _context.ObservableDevice = ObservableDeviceFactory.Create(newDevice, eventModel);
                // Announces the loaded configuration before the title update and the
                // fully-initialized message, so listeners see it in that order.
                _configurationService.PublishNewConfiguration(new ConfigurationLoadedMessage(this, true, true));
                if (!noDeviceSelected)
                {
                    // Converts the device type enum to its description text for the success
                    // message.
                    object deviceConverter =
                        new Application.Core.MvvmApp.Converters.EnumDescriptionToStringConverter().Convert(
                        newDevice.Type,
                        typeof(string),
                        null,
                        null);
                    var message = string.Format(Resource.ConfigurationCreationSuccessTemplate, deviceConverter);
                    _messenger.Publish(new SnackBarMessage(this,message.CorrectMessage()));
                }

                _configurationService.UpdateTitle(null, _context.ObservableDevice.Type, true);
                CreatedConfiguration?.Invoke();
                _configurationService.ConfigurationReRead = true;
                _messenger.Publish(new ConfigurationFullyInitializedMessage(this));
                
            }
            catch (NotSupportedDeviceException e)
            {
                _logger.Error($"Device is not supported {e}");
                _messenger.Publish(new SnackBarMessage(this, Resource.DeviceIsNotSupported.AlertMessage()));
                // The failed-to-initialize message is sent only when the start view was open at
                // the start. Otherwise the snackbar is the only signal.
                if (startViewOpen)
                {
                    _messenger.Publish(new ConfigurationFailedToInitializeMessage(this));
                }
            }
            catch (Exception e)
            {
                _logger.Error($"Can not create new configuration {e}");
                _messenger.Publish(new SnackBarMessage(this, Resource.ConfigurationCreationFail.AlertMessage()));
                if (startViewOpen)
                {
                    _messenger.Publish(new ConfigurationFailedToInitializeMessage(this));
                }
            }

            // Runs after both success and failure, so a chosen device always closes the dialog.
            // The null fallback never does.
            if (!noDeviceSelected)
            {
                await CloseCommand();
            }            
        }

        #endregion

        #region Methods

        private void InitializeDevicesGroups()
        {
            IList<IDevice> devices = _deviceService.GetAllSupportedDevices();

            // Where is deferred, so each group re-filters the device list whenever it is
            // enumerated. A device that is neither kind appears in no group; one that is both
            // appears in both.
            ControlPanels = devices.Where(e => e is ICpxDevice);
            Transmitters = devices.Where(e => e is ITransmitterDevice);
        }

        #endregion
        
        #region Commands

        public async void MigrateCommand()
        {
            // The resolved migration view model must derive from BaseViewModel<int, bool>, or this
            // cast throws.
            var migrationViewModel = (BaseViewModel<int, bool>)Mvx.IoCProvider.Resolve<IMigrationViewModel>();

            var resultNav = await _navigationService.Navigate<bool>(migrationViewModel);
            // A false navigation result leaves this dialog open and shows no result dialog.
            if (!resultNav) return;

            var migrationBaseView = migrationViewModel as MigrationBaseViewModel;
            if (migrationBaseView != null)
            {
                // This dialog closes before any migration result dialog is shown.
                await CloseCommand();
                var result = migrationBaseView.MigrationResultDialog as BaseDialogViewModel;
                if (result != null)
                {
                    await _navigationService.Navigate(result);
                }

                // Independent of the check above, so a dialog matching both types is navigated
                // twice.
                var confirmResult = migrationBaseView.MigrationResultDialog as ConfirmationDialogViewModel;
                if (confirmResult != null)
                {
                    await _navigationService.Navigate<DialogResult>(confirmResult);
                }
            }
        }
        #endregion
    }
}
