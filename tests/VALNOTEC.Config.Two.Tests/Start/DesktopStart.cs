using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Localization;
using Application.Core.Interfaces;
using Application.Core.Interfaces.SerialPort;
using Application.Core.MvvmApp.Services;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.UI;
using MvvmCross.ViewModels;
using VALNOTEC.Config.Two.Core;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Services;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels.SmartHomeViewModels;

namespace VALNOTEC.Config.Two.Tests.Start
{
    /// <summary>
    /// Starts the core as the desktop shell does: the framework services, the services and view
    /// models Setup registers (the desktop-only ones by the small stand-ins below), then
    /// App.Initialize and the app start, shown by a presenter that tells when the main view is up.
    /// </summary>
    public class DesktopStart : IMvxViewPresenter
    {
        public List<IMvxViewModel> Shown { get; } = new List<IMvxViewModel>();

        public DesktopStart(ConnectionType connectionType = ConnectionType.SpProg)
        {
            var ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxMainThreadAsyncDispatcher());
            ioc.RegisterSingleton<IMvxNavigationCache>(new MvxNavigationCache());
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            ioc.RegisterSingleton<IMvxViewPresenter>(this);

            ioc.RegisterType<IFileService, LocalFileService>();
            ioc.RegisterType<IWindowsDialogService, CancelledDialogService>();
            ioc.RegisterType<ILanguageService, LanguageService>();
            ioc.RegisterType<IApplicationService, ApplicationService>();
            ioc.RegisterType<IColorService, NoThemeColorService>();
            ioc.LazyConstructAndRegisterSingleton<IUpdateService, NoUpdateService>();
            ioc.LazyConstructAndRegisterSingleton<ILoggerService, NoFileLoggerService>();
            ioc.LazyConstructAndRegisterSingleton<IAssetsService, AssetsService>();
            ioc.LazyConstructAndRegisterSingleton<ISmartDeviceService, SmartDeviceService>();
            ioc.RegisterSingleton<IAppConfigurationService>(new AppConfigurationService(connectionType));
            ioc.RegisterType<IApplicationSettingsViewModel, ApplicationSettingsViewModel>();
            ioc.RegisterType<IConnectionSettingsViewModel, ConnectionSettingsViewModel>();
            ioc.RegisterType<ISaveConfigurationViewModel, SaveConfigurationViewModel>();
            ioc.RegisterType<IOpenConfigurationViewModel, OpenConfigurationViewModel>();
            ioc.RegisterType<IFirmwareUpdateViewModel, FirmwareUpdateViewModel>();
            ioc.RegisterType<IEventsHistoryViewModel, EventsHistoryViewModel>();
            ioc.RegisterType<IControlPanelLogViewModel, ControlPanelLogViewModel>();
            ioc.RegisterType<IReportIssueViewModel, ReportIssueViewModel>();
            ioc.RegisterType<IMigrationViewModel, MigrationViewModel>();
            ioc.RegisterType<ISmartHomeViewModel, SmartHomeViewModel>();
            ioc.RegisterType<IAddZoneOrDeviceDialogViewModel, AddZoneOrDeviceDialogViewModel>();
            ioc.RegisterSingleton<IAddConnectionViewModel>(ioc.IoCConstruct<AddConnectionViewModel>());
            ioc.LazyConstructAndRegisterSingleton<ISerialPortAdapter, ClosedSerialPort>();
            ioc.LazyConstructAndRegisterSingleton<IInformationSerialPortAdapter, ClosedSerialPort>();
            ioc.RegisterType<ISerialPortChecker, FreeSerialPorts>();
            ioc.RegisterType<IMvxNativeVisibility, PlainVisibility>();
            RegisterShell(ioc);

            new App().Initialize();
        }

        /// <summary>
        /// A start that runs the shell's own services and view models registers them here,
        /// replacing the stand-ins above.
        /// </summary>
        protected virtual void RegisterShell(IMvxIoCProvider ioc)
        {
        }

        public Task Start()
        {
            return Mvx.IoCProvider.Resolve<IMvxAppStart>().Start();
        }

        public Task<bool> Show(MvxViewModelRequest request)
        {
            var viewModel = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
            Shown.Add(viewModel);
            if (viewModel is MainViewModel)
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new StartViewInitializedMessage(this));
            }

            return Task.FromResult(true);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            return Task.FromResult(Shown.Remove(viewModel));
        }

        private class AppConfiguration : AppConfigurationBase
        {
        }

        private class AppConfigurationService : AppConfigurationBaseService
        {
            private readonly ConnectionType _connectionType;
            private string _skipVersion;

            public AppConfigurationService(ConnectionType connectionType)
            {
                _connectionType = connectionType;
            }

            protected override void LoadConfiguration()
            {
                ResetConfiguration();
            }

            public override string GetSkipVersion() => _skipVersion;

            public override void SetSkipVersion(string number) => _skipVersion = number;

            public override AppConfigurationBase GetBaseConfiguration() => new AppConfiguration { ConnectionType = _connectionType };

            public override string GetConnectionName() => "COM1";

            public override string GetInformationConnectionName() => "COM2";

            public override void PrepareConfiguration()
            {
            }
        }

        private class AssetsService : AssetsServiceBase
        {
            public override void SetAssetManager(object assetManager)
            {
            }

            public override byte[] GetFileAssets(string assetName) => File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, assetName));

            public override string GetFileTextAssets(string assetName) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, assetName));
        }

        private class LocalFileService : IFileService
        {
            public Application.Core.Models.FileExtension GetExtensionFromPath(string path) =>
                Enum.Parse<Application.Core.Models.FileExtension>(Path.GetExtension(path).TrimStart('.'), true);

            public DateTime? GetLastWriteTime(string path) => File.Exists(path) ? File.GetLastWriteTime(path) : (DateTime?)null;

            public byte[] LoadBinaryFile(string path) => File.ReadAllBytes(path);

            public string LoadTextFile(string path) => File.ReadAllText(path);

            public void SaveBinaryFile(string path, byte[] data) => File.WriteAllBytes(path, data);

            public void SaveTextFile(string path, string text) => File.WriteAllText(path, text);
        }

        private class CancelledDialogService : IWindowsDialogService
        {
            public string GetPathToFileOpen(IEnumerable<string> filters, string defaultExtension, string fileName = null) => null;

            public string GetPathToFileSave(IEnumerable<string> filters, string defaultExtension, string fileName = null) => null;
        }

        private class LanguageService : LanguageServiceBase
        {
            private CultureInfo _culture = CultureInfo.CurrentUICulture;

            public override Language GetCurrentLanguage() => GetLanguageByName(_culture.Name);

            protected override void UpdateCulture(CultureInfo cultureInfo) => _culture = cultureInfo;
        }

        private class ApplicationService : IApplicationService
        {
            public string GetVerion() => typeof(App).Assembly.GetName().Version.ToString();

            public void DoEvents()
            {
            }
        }

        private class NoThemeColorService : IColorService
        {
            public Color GetColor(string resourceName) => Color.Empty;

            public int GetColorId(int attributeId) => 0;

            public int GetColorId(string colorName) => 0;

            public string GetColorString(string resourceName) => null;

            public string GetColorString(int attributeId) => null;
        }

        private class NoFileLoggerService : ILoggerService
        {
            public void Prepare()
            {
            }

            public string GetLoggerFilePath() => null;

            public bool IsLoggingToFile() => false;
        }

        private class PlainVisibility : IMvxNativeVisibility
        {
            public object ToNative(MvxVisibility visibility) => visibility;
        }

        private class NoUpdateService : IUpdateService
        {
            public string GetAvaliableVersion() => null;

            public void Update()
            {
            }

            public bool IsNewerVersionAvailable(bool isSkipVersion) => false;
        }

        private class ClosedSerialPort : IInformationSerialPortAdapter
        {
            public bool IsOpen => false;
            public bool IsOpening => false;
            public int ReadTimeout { get; set; }
            public int WriteTimeout { get; set; }

            public void OpenPort() => throw new IOException("No serial port in the tests");

            public void Close()
            {
            }

            public byte[] Read() => new byte[0];

            public byte[] Read(int bytesToRead) => new byte[0];

            public void Write(byte[] buffer)
            {
            }

            public void Clear()
            {
            }
        }

        private class FreeSerialPorts : ISerialPortChecker
        {
            public bool IsMonitoringPortInUse => false;
            public bool IsConfigurationPortInUse => false;
        }

        private class ApplicationSettingsViewModel : Application.Core.MvvmApp.ViewModels.BaseDialogViewModel, IApplicationSettingsViewModel
        {
        }

        private class SaveConfigurationViewModel : Application.Core.MvvmApp.ViewModels.BaseDialogViewModel, ISaveConfigurationViewModel
        {
        }

        private class OpenConfigurationViewModel : Application.Core.MvvmApp.ViewModels.BaseViewModel, IOpenConfigurationViewModel
        {
        }

        private class MigrationViewModel : MigrationBaseViewModel
        {
            public MigrationViewModel(IFileService fileService, IEmiService emiService, IMemoryMapService memoryMapService, IDeviceService deviceService,
                IConfigurationService configurationService)
                : base(fileService, emiService, memoryMapService, deviceService, configurationService)
            {
            }
        }

        private class AddZoneOrDeviceDialogViewModel : AddZoneOrDeviceDialogBaseViewModel
        {
            public AddZoneOrDeviceDialogViewModel(IInputService inputService, IWiredOutputService wiredOutputService, ISmartTagService smartTagService,
                IWirelessDeviceService wirelessDeviceService, Application.Core.DataContext.IDataContext context, IRemoteControllerService remoteControllerService)
                : base(inputService, wiredOutputService, smartTagService, wirelessDeviceService, context, remoteControllerService)
            {
            }
        }

        private class AddConnectionViewModel : AddConnectionBaseViewModel
        {
            public override string Title { get; set; }
        }

        private class ConnectionSettingsViewModel : ConnectionSettingsBaseViewModel
        {
            private readonly IAppConfigurationService _appConfigurationService;

            public ConnectionSettingsViewModel(IAppConfigurationService appConfigurationService)
                : base(appConfigurationService)
            {
                _appConfigurationService = appConfigurationService;
            }

            protected override AddConnectionBaseViewModel AddConnectionViewModel => Mvx.IoCProvider.GetSingleton<IAddConnectionViewModel>() as AddConnectionBaseViewModel;

            /// <summary>
            /// As the shell's settings save: the selected connection becomes the one in use.
            /// </summary>
            public override void SaveConfigurationCommand()
            {
                base.SaveConfigurationCommand();
                var configuration = (AppConfigurationBase)_appConfigurationService.GetConfiguration();
                var selected = ConnectionsGroup.Single(c => c.IsSelected);
                configuration.ConnectionId = selected.Id;
                configuration.ConnectionType = selected.Type;
                _appConfigurationService.SetDependent();
            }
        }

        private class FirmwareUpdateViewModel : FirmwareUpdateBaseViewModel
        {
            public FirmwareUpdateViewModel(IAppConfigurationService appConfigurationService, IFirmwareService firmwareService, ISerialPortChecker serialPortChecker)
                : base(appConfigurationService, firmwareService, serialPortChecker)
            {
            }
        }

        private class EventsHistoryViewModel : EventsHistoryViewModelBase
        {
            public EventsHistoryViewModel(IAppConfigurationService appConfigurationService, Application.Core.Services.LogService.ILogService logService, ISerialPortChecker serialPortChecker,
                IHistoryService historyService, IMonitorService monitorService, IDeviceService deviceService)
                : base(appConfigurationService, logService, serialPortChecker, historyService, monitorService, deviceService)
            {
            }
        }

        private class ControlPanelLogViewModel : ControlPanelLogBaseViewModel
        {
            public ControlPanelLogViewModel(IMonitorService monitorService)
                : base(monitorService)
            {
            }
        }
    }
}
