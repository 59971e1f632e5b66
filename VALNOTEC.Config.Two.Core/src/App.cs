using Application.Core.DataContext;
using Application.Core.Jallanor;
using Application.Core.Services;
using Application.Core.Services.EventsMonitoringService;
using Application.Core.Services.HistoryService;
using Application.Core.Services.HttpService;
using Application.Core.Services.LogService;
using Application.Core.Services.MonitorState;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using VALNOTEC.Config.Two.Core.Services;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.ViewModels;

namespace VALNOTEC.Config.Two.Core
{
    /// <summary>
    /// The core application. Setup registers the platform services and view models before it
    /// creates this object; Initialize adds the core services every view model and service resolves
    /// or takes in its constructor, picks the connection service and starts with MainViewModel.
    /// </summary>
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            RegisterServices();
            RegisterDependentServices();

            RegisterAppStart<MainViewModel>();
        }

        private void RegisterServices()
        {
            // One data context holds the current, device, file and observable device for the whole
            // application, so every view model must get the same instance.
            Mvx.IoCProvider.RegisterSingleton<IDataContext>(new DataContext());

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IBinarySerializeService, BinarySerializeService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ICryptographyService, CryptographyService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ICrcService, CrcService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISerializeService, JsonSerializeService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMemoryMapService, MemoryMapService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IWirelessDeviceService, WirelessDeviceService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDeviceService, DeviceService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IUserService, UserService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IEmiService, EmiService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IFirmwareService, FirmwareService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISnapService, SnapService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IEventMonitoringService, EventMonitoringService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMonitorState, MonitorState>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMonitorService, MonitorService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISmartHomeService, SmartHomeService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IInputService, InputService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IWiredOutputService, WiredOutputService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPartitionService, PartitionService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRemoteControllerService, RemoteControllerService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISmartTagService, SmartTagService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IHistoryService, HistoryService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IHttpService, HttpService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IJallanorService, JallanorService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILogService, LogService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IConfigurationService, ConfigurationService>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxNavigationService, NavigationService>();
        }

        /// <summary>
        /// The connection service depends on the connection type kept in the application
        /// configuration. Setup registered that configuration service before creating the app.
        /// The type is read first, since it also loads the configuration that SetDependent needs.
        /// </summary>
        private void RegisterDependentServices()
        {
            var appConfigurationService = Mvx.IoCProvider.Resolve<IAppConfigurationService>();
            appConfigurationService.GetConnectionType();
            appConfigurationService.SetDependent();
        }
    }
}
