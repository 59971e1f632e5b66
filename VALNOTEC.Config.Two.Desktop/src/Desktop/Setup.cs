using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using VALNOTEC.Config.Two.Core;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels.SmartHomeViewModels;
using VALNOTEC.Config.Two.Desktop.Models;
using VALNOTEC.Config.Two.Desktop.Presenters;
using VALNOTEC.Config.Two.Desktop.Services;
using VALNOTEC.Config.Two.Desktop.SerialPort;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels.SmartHomeViewModels;
using VALNOTEC.Config.Two.Desktop.Views;
using VALNOTEC.Config.Two.Views;
using Application.Core;
using Application.Core.Desktop.Converters;
using Application.Core.Desktop.Services;
using Application.Core.Desktop.Services.ThemeService;
using Application.Core.Interfaces;
using Application.Core.Interfaces.SerialPort;
using Application.Core.MvvmApp.Services;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using MaterialDesignThemes.Wpf;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Platforms.Wpf.Core;
using MvvmCross.Platforms.Wpf.Presenters;
using MvvmCross.UI;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using NLog;
using Camera;
using VALNOTEC.Config.Two.Desktop.Services.UpdateService;

namespace VALNOTEC.Config.Two.Desktop
{
    /// <summary>
    /// MvvmCross WPF setup for the desktop app. The constructor restores the saved window placement
    /// and language before any framework setup runs.
    /// </summary>
    public class Setup : MvxWpfSetup
    {
        private readonly Logger _logger;
        private IAppConfigurationService _appConfigurationService;

        public Setup()
        {
            _logger = LogManager.GetCurrentClassLogger();
            // This runs in the constructor because it needs Application.Current.Windows[0] to
            // already exist. It must also run before RegisterServices, which registers the
            // _appConfigurationService it creates.
            InitializeAppConfiguration();
        }

        public override IEnumerable<Assembly> GetViewModelAssemblies()
        {
            var assemblies = new List<Assembly>();
            // Adds the assembly of ThemeEditorViewModel so that its view models are discovered
            // alongside the default ones.
            assemblies.AddRange(base.GetViewModelAssemblies());
            assemblies.Add(typeof(ThemeEditorViewModel).Assembly);
            
            return assemblies.ToArray();
        }

        protected override IMvxApplication CreateApp()
        {
            // Must come before InitializeNLog, which resolves the ILoggerService registered here.
            Initialize();
            InitializeNLog();
            
            return new Core.App();    
        }

        protected override IMvxViewsContainer InitializeViewLookup(IDictionary<Type, Type> viewModelViewLookup)
        {
            var mvxViewsContainer = base.InitializeViewLookup(viewModelViewLookup);

            var viewModelViewLookupTemp = new Dictionary<Type, Type>
            {
                // Pages and dialogs whose view serves other view models of the same bindings (an
                // abstract base is not paired by name).
                {typeof(TransmitterMonitoringViewModelBase), typeof(TransmitterMonitoringView)},
                {typeof(DescriptionOfEventsViewModel), typeof(TransmitterMonitoringView)},
                {typeof(MonitoringAdvancedViewModel), typeof(TransmitterMonitoringView)},
                {typeof(WifiTransmitterViewModel), typeof(EthernetTransmitterView)},
                {typeof(InputsOutputsDynamicViewModel), typeof(InputsOutputsTransmitterView)},
                // Control-panel pages that share a transmitter page's view, and the zones and devices
                // of the zones page (abstract or generic bases are not paired by name).
                {typeof(MonitoringViewModelBase), typeof(TransmitterMonitoringView)},
                {typeof(CellularNetworkViewModel), typeof(CellularNetworkTransmitterView)},
                {typeof(SmsModeViewModel), typeof(SmsModeTransmitterView)},
                {typeof(EthernetViewModel), typeof(EthernetTransmitterView)},
                {typeof(WifiViewModel), typeof(EthernetTransmitterView)},
                {typeof(DeviceWithPartitionsViewModel), typeof(ZoneOrDeviceView)},
                {typeof(RemoteControllerViewModel), typeof(ZoneOrDeviceView)},
                {typeof(SmartTagPastilleViewModel), typeof(ZoneOrDeviceView)},
                {typeof(AddTransmitterSmsNotificationDialogViewModel), typeof(AddSmsNotificationDialogView)},
                {typeof(AddDeviceToUserViewModel), typeof(AddDeviceToPartitionView)},
                {typeof(AddSmsMessageCustomDialogViewModel), typeof(AddSmsMessageCustomDialogTransmitterView)},
                {typeof(ConfirmationDialogViewModel), typeof(ConfirmationDialogView)},
                {typeof(CustomValueDialogViewModel), typeof(CustomValueDialogView)},
                {typeof(InfoDialogViewModel), typeof(InfoDialogView)},
                {typeof(NewApplicationVersionDialogViewModel), typeof(NewApplicationVersionDialogView)},
                {typeof(PasswordDialogViewModel), typeof(PasswordDialogView)},
                {typeof(ProgressDialogViewModel), typeof(ProgressDialogView)},
                {typeof(SmartDeviceChangeDialogViewModel), typeof(ProgressDialogView)},
                {typeof(RemoveItemsDialogViewModel), typeof(RemoveItemsDialogView)},
                {typeof(WaitingDialogViewModel), typeof(WaitingDialogView)},
                {typeof(SearchViewModel), typeof(SearchView)},
                {typeof(AccessToEmiFileDialogViewModel), typeof(AccessCodeDialogView)},
                {typeof(AccessToModifyUsersDialogViewModel), typeof(AccessCodeDialogView)},
                {typeof(ConnectionChannelsBaseViewModel), typeof(ConnectionChannelsView)}
            };

            // These dialog and search pairs are added on top of the lookup the base class builds.
            mvxViewsContainer.AddAll(viewModelViewLookupTemp);
            return mvxViewsContainer;
        }

        protected override IMvxWpfViewPresenter CreateViewPresenter(ContentControl root)
        {
            // The key "control" binds root to the Presenter constructor parameter of that name,
            // and the other parameters come from the container. Renaming that parameter breaks
            // construction.
            var viewPresenter = Mvx.IoCProvider.IoCConstruct<Presenter>(new Dictionary<string, object>() {{"control", root}});
            // Registered as a singleton so every resolve of IMvxWpfViewPresenter returns this
            // presenter.
            Mvx.IoCProvider.RegisterSingleton<IMvxWpfViewPresenter>(viewPresenter);
            
            return viewPresenter;
        }

        public void Initialize()
        {
            // Services go first because RegisterViewModels eagerly constructs
            // AddConnectionDesktopViewModel, and its dependencies must already be resolvable.
            RegisterServices();
            RegisterViewModels();
            // A lazy singleton is created on first resolve and then shared. RegisterType on the
            // lines below creates a new instance on every resolve.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISerialPortAdapter, SerialPortAdapter>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IInformationSerialPortAdapter, InformationPortSerialPortAdapter>();
            Mvx.IoCProvider.RegisterType<ISerialPortChecker, SerialPortChecker>();
            Mvx.IoCProvider.RegisterType<IMvxNativeVisibility, WpfVisibility>();
        }

        private void InitializeAppConfiguration()
        {
            // Built by hand because the IoC container is not ready yet. The same instance is
            // registered later in RegisterServices.
            _appConfigurationService = new AppConfigurationDesktopService(new FileDesktopService(), new JsonSerializeService());
            var ls = new LanguageDesktopService();
                        
            var configuration = _appConfigurationService.GetConfiguration() as AppConfigurationDesktop;
            // When there is no configuration, or it is not an AppConfigurationDesktop, the window
            // keeps its default placement and no language is applied.
            if(configuration == null)
                return;

            var mainWindow = System.Windows.Application.Current.Windows[0];

            var locationIsValid = false;
            // Only the saved top-left corner is checked. A position counts as valid if that point
            // lies on any currently attached screen. The casts truncate, so a saved left of 100.7
            // is tested as 100.
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                if (!screen.Bounds.Contains((int) configuration.WindowLeft, (int) configuration.WindowTop))
                    continue;

                locationIsValid = true;
                break;
            }
                
            if (locationIsValid)
            {
                mainWindow.Left = configuration.WindowLeft;
                mainWindow.Top = configuration.WindowTop;
                mainWindow.Width = configuration.WindowWidth;
                mainWindow.Height = configuration.WindowHeight;
                mainWindow.WindowState = configuration.WindowMaximized
                    ? WindowState.Maximized
                    : WindowState.Normal;
            }
            else
            {
                // Falls back to the base configuration's default placement, and the window is
                // never maximized on this path. This requires the service to be an
                // AppConfigurationBaseService.
                var appConfigBase = ((_appConfigurationService as Core.Services.AppConfigurationBaseService).GetBaseConfiguration() as AppConfigurationDesktop);
                
                mainWindow.Left = appConfigBase.WindowLeft;
                mainWindow.Top = appConfigBase.WindowTop;
                mainWindow.Width = appConfigBase.WindowWidth;
                mainWindow.Height = appConfigBase.WindowHeight;
                mainWindow.WindowState = WindowState.Normal;
            }

            try
            {
                // A failed language change is logged and does not stop startup.
                ls.SetLanguage(configuration.LanguageShortcut);
            }
            catch (Exception e)
            {
                _logger.Error($"Can not change language {e}");
            }   
        }

        private void RegisterViewModels()
        {
            Mvx.IoCProvider.RegisterType<IThemeEditorViewModel, ThemeEditorViewModel>();
            Mvx.IoCProvider.RegisterType<IApplicationSettingsViewModel, ApplicationSettingsDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<IConnectionSettingsViewModel, ConnectionSettingsDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<ISaveConfigurationViewModel, SaveConfigurationDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<IOpenConfigurationViewModel, OpenConfigurationDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<IFirmwareUpdateViewModel, FirmwareUpdateDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<IEventsHistoryViewModel, ViewModels.CommunicationViewModels.EventsHistoryViewModels.EventsHistoryDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<IControlPanelLogViewModel, ViewModels.CommunicationViewModels.ControlPanelStatusViewModels.ControlPanelLogDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<IControlPanelLogViewModel, ViewModels.CommunicationViewModels.ControlPanelStatusViewModels.ControlPanelLogDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<IReportIssueViewModel, ViewModels.OthersViewModels.InfoViewModels.ReportIssueDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<IMigrationViewModel, ViewModels.ConfigurationViewModels.NewConfigurationViewModels.ImportViews.MigrationDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<ISmartHomeViewModel, SmartHomeDesktopViewModel>();
            Mvx.IoCProvider.RegisterType<IAddZoneOrDeviceDialogViewModel, AddZoneOrDeviceDialogDesktopViewModel>();
            // Built eagerly here so that a single shared instance is registered.
            var addConnectionViewModel = Mvx.IoCProvider.IoCConstruct<AddConnectionDesktopViewModel>();
            Mvx.IoCProvider.RegisterSingleton<IAddConnectionViewModel>(addConnectionViewModel);
        }

        private void RegisterServices()
        {
            Mvx.IoCProvider.RegisterType<IFileService, FileDesktopService>();
            Mvx.IoCProvider.RegisterType<IWindowsDialogService, WindowsDialogService>();
            Mvx.IoCProvider.RegisterType<ISystemPortsService, SystemPortsService>();
            Mvx.IoCProvider.RegisterType<ILanguageService, LanguageDesktopService>();
            Mvx.IoCProvider.RegisterType<IApplicationService, ApplicationDesktopService>();
            Mvx.IoCProvider.RegisterType<IColorService, ColorDesktopService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IUpdateService, UpdateDesktopService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILoggerService, LoggerDesktopService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAssetsService, AssetsDesktopService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IThemeService, ThemeService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISmartDeviceService, SmartDeviceService>();
            // The camera stand-in sees the image files in the Camera folder beside the program.
            Mvx.IoCProvider.RegisterSingleton<ICamera>(new ImageFileCamera(Path.Combine(AppContext.BaseDirectory, "Camera")));
            
            // Shares the instance created in InitializeAppConfiguration, so the window settings
            // and the rest of the app use one configuration service.
            Mvx.IoCProvider.RegisterSingleton<IAppConfigurationService>(_appConfigurationService);

            // The theme saved in the settings takes the place of the one App.xaml merges.
            Mvx.IoCProvider.Resolve<IThemeService>().SetTheme(((AppConfigurationBase)_appConfigurationService.GetConfiguration()).Theme);
        }

        private void InitializeNLog()
        {
            // Prepares logging once the ILoggerService singleton is registered.
            Mvx.IoCProvider.Resolve<ILoggerService>().Prepare();
        }
    }
}
