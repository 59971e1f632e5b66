/*
 * Builds an MvvmCross container for one test, registers services and view models into it, and then
 * calls App.Initialize. The object is also the view presenter, so whatever the app navigates to
 * lands in Shown, and a MainViewModel publishes StartViewInitializedMessage. The constructor must
 * run before Start, and a subclass's RegisterShell runs inside it before App.Initialize. Answer
 * and the registered FolderDialogs share one queue, so a test enqueues paths before the action
 * that opens a dialog. Many nested classes answer with fixed or empty values so that nothing here
 * needs a window, a device or a settings file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Desktop.Services;
using Application.Core.Desktop.Services.ThemeService;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Localization;
using Application.Core.Interfaces;
using Application.Core.Interfaces.SerialPort;
using Application.Core.MvvmApp.Services;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using Camera;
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
using VALNOTEC.Config.Two.Desktop.ViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.ControlPanelStatusViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.EventsHistoryViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.ConfigurationViewModels.NewConfigurationViewModels.ImportViews;
using VALNOTEC.Config.Two.Desktop.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels.SmartHomeViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.OthersViewModels.InfoViewModels;

namespace VALNOTEC.Config.Two.Tests.Start
{
    /// <summary>
    /// Starts the core as the desktop shell does: the framework services, the services and view
    /// models Setup registers (the shell's own view models and file service; the settings, the
    /// connection list and what needs a window by the small stand-ins below), then
    /// App.Initialize and the app start, shown by a presenter that tells when the main view is up.
    /// The file dialogs answer with the paths queued by Answer, in a folder of their own.
    /// </summary>
    public class DesktopStart : IMvxViewPresenter
    {
        /// <summary>
        /// Show appends entries in the order views are shown and Close removes them, so the list
        /// holds what is still open; the report test takes Shown[0] as the main view model and the
        /// last entry as the newest dialog.
        /// </summary>
        public List<IMvxViewModel> Shown { get; } = new List<IMvxViewModel>();

        /// <summary>
        /// CreateTempSubdirectory makes a new uniquely named folder under the temp path, prefixed
        /// "shell", for each instance; nothing shown here deletes it.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory("shell").FullName;

        /// <summary>
        /// The same queue object is handed to FolderDialogs, so paths enqueued by Answer are the
        /// ones the dialogs dequeue, first in first out.
        /// </summary>
        private readonly Queue<string> _answers = new Queue<string>();

        /// <summary>
        /// The connection type only reaches the app through
        /// AppConfigurationService.GetBaseConfiguration; ShellStart passes OsmServer instead of the
        /// SpProg default.
        /// </summary>
        public DesktopStart(ConnectionType connectionType = ConnectionType.SpProg)
        {
            // Every later Mvx.IoCProvider lookup in Start, Show and the tests goes to the provider
            // set up here.
            var ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxMainThreadAsyncDispatcher());
            ioc.RegisterSingleton<IMvxNavigationCache>(new MvxNavigationCache());
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            // Registering this instance as the presenter routes the app's Show and Close calls to
            // the methods below.
            ioc.RegisterSingleton<IMvxViewPresenter>(this);

            ioc.RegisterType<IFileService, FileDesktopService>();
            // One FolderDialogs instance is registered, so every dialog request reads from the
            // same queue.
            ioc.RegisterSingleton<IWindowsDialogService>(new FolderDialogs(_answers));
            ioc.RegisterType<ILanguageService, LanguageService>();
            ioc.RegisterType<IApplicationService, ApplicationService>();
            ioc.RegisterType<IColorService, NoThemeColorService>();
            // The lazy registrations build their object on first resolve and return that same
            // object afterwards.
            ioc.LazyConstructAndRegisterSingleton<IThemeService, NoThemeService>();
            ioc.LazyConstructAndRegisterSingleton<IUpdateService, NoUpdateService>();
            ioc.LazyConstructAndRegisterSingleton<ILoggerService, NoFileLoggerService>();
            ioc.LazyConstructAndRegisterSingleton<IAssetsService, AssetsService>();
            ioc.LazyConstructAndRegisterSingleton<ISmartDeviceService, SmartDeviceService>();
            ioc.RegisterSingleton<ICamera>(new ImageFileCamera(Path.Combine(AppContext.BaseDirectory, "Camera")));
            // The instance is created here, so the connection type is fixed for the whole start.
            ioc.RegisterSingleton<IAppConfigurationService>(new AppConfigurationService(connectionType));
            ioc.RegisterType<IApplicationSettingsViewModel, ApplicationSettingsDesktopViewModel>();
            ioc.RegisterType<IConnectionSettingsViewModel, ConnectionSettingsViewModel>();
            ioc.RegisterType<ISaveConfigurationViewModel, SaveConfigurationDesktopViewModel>();
            ioc.RegisterType<IOpenConfigurationViewModel, OpenConfigurationDesktopViewModel>();
            ioc.RegisterType<IFirmwareUpdateViewModel, FirmwareUpdateDesktopViewModel>();
            ioc.RegisterType<IEventsHistoryViewModel, EventsHistoryDesktopViewModel>();
            ioc.RegisterType<IControlPanelLogViewModel, ControlPanelLogDesktopViewModel>();
            ioc.RegisterType<IReportIssueViewModel, ReportIssueDesktopViewModel>();
            ioc.RegisterType<IMigrationViewModel, MigrationDesktopViewModel>();
            ioc.RegisterType<ISmartHomeViewModel, SmartHomeDesktopViewModel>();
            ioc.RegisterType<IAddZoneOrDeviceDialogViewModel, AddZoneOrDeviceDialogDesktopViewModel>();
            // Built now and registered as a singleton, so
            // ConnectionSettingsViewModel.AddConnectionViewModel and any other resolver share one
            // object. IoCConstruct fills its constructor from the registrations above, so this
            // line has to follow them.
            ioc.RegisterSingleton<IAddConnectionViewModel>(ioc.IoCConstruct<AddConnectionViewModel>());
            // Both port interfaces get ClosedSerialPort through separate registrations, so each
            // interface gets its own instance.
            ioc.LazyConstructAndRegisterSingleton<ISerialPortAdapter, ClosedSerialPort>();
            ioc.LazyConstructAndRegisterSingleton<IInformationSerialPortAdapter, ClosedSerialPort>();
            ioc.RegisterType<ISerialPortChecker, FreeSerialPorts>();
            ioc.RegisterType<IMvxNativeVisibility, PlainVisibility>();
            // Runs after the defaults, so a registration made in an override replaces the one
            // above for the same interface, and before App.Initialize, so the app resolves the
            // replacement.
            RegisterShell(ioc);

            // Comes last so that App.Initialize can resolve everything registered above.
            new App().Initialize();
        }

        /// <summary>
        /// A start that runs the shell's own services and view models registers them here,
        /// replacing the stand-ins above.
        /// </summary>
        protected virtual void RegisterShell(IMvxIoCProvider ioc)
        {
        }

        /// <summary>
        /// The next file dialog answers with this file of the folder; a dialog with no answer
        /// queued is cancelled.
        /// </summary>
        public string Answer(string fileName)
        {
            // Only the path is built; no file is created. For example Answer("a.emi") enqueues and
            // returns Folder/a.emi, which the test can later check.
            var path = Path.Combine(Folder, fileName);
            _answers.Enqueue(path);
            return path;
        }

        public Task Start()
        {
            // IMvxAppStart is resolved when Start is called, not in the constructor; the returned
            // task finishes when the app start does.
            return Mvx.IoCProvider.Resolve<IMvxAppStart>().Start();
        }

        public Task<bool> Show(MvxViewModelRequest request)
        {
            // Only instance requests are accepted; any other request type makes this cast throw
            // InvalidCastException.
            var viewModel = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
            Shown.Add(viewModel);
            if (viewModel is MainViewModel)
            {
                // Tells subscribers the main view is up, with this presenter as the sender.
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new StartViewInitializedMessage(this));
            }

            // Every show reports success.
            return Task.FromResult(true);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            // Returns false when the view model was not in Shown, for example when it was closed
            // twice.
            return Task.FromResult(Shown.Remove(viewModel));
        }

        private class AppConfiguration : AppConfigurationBase
        {
        }

        /// <summary>
        /// Settings kept only in memory: LoadConfiguration reads nothing and resets, so each start
        /// begins from GetBaseConfiguration.
        /// </summary>
        private class AppConfigurationService : AppConfigurationBaseService
        {
            private readonly ConnectionType _connectionType;
            /// <summary>
            /// Null until SetSkipVersion is called and lost with the instance.
            /// </summary>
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

            /// <summary>
            /// A new object is made on every call, carrying the type chosen in the DesktopStart
            /// constructor.
            /// </summary>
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

            /// <summary>
            /// Assets are files under the test's base directory; File.ReadAllBytes and ReadAllText
            /// throw FileNotFoundException when the asset is missing.
            /// </summary>
            public override byte[] GetFileAssets(string assetName) => File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, assetName));

            public override string GetFileTextAssets(string assetName) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, assetName));
        }

        private class LanguageService : LanguageServiceBase
        {
            /// <summary>
            /// Starts from the thread's UI culture; UpdateCulture changes only this field and
            /// leaves the thread culture as it is.
            /// </summary>
            private CultureInfo _culture = CultureInfo.CurrentUICulture;

            /// <summary>
            /// The language is looked up by culture name, for example "en-US".
            /// </summary>
            public override Language GetCurrentLanguage() => GetLanguageByName(_culture.Name);

            protected override void UpdateCulture(CultureInfo cultureInfo) => _culture = cultureInfo;
        }

        private class ApplicationService : IApplicationService
        {
            /// <summary>
            /// Reports the version of the assembly that holds App.
            /// </summary>
            public string GetVerion() => typeof(App).Assembly.GetName().Version.ToString();

            public void DoEvents()
            {
            }
        }

        private class NoThemeColorService : IColorService
        {
            /// <summary>
            /// Every color lookup answers with Color.Empty, 0 or null, whatever is asked.
            /// </summary>
            public Color GetColor(string resourceName) => Color.Empty;

            public int GetColorId(int attributeId) => 0;

            public int GetColorId(string colorName) => 0;

            public string GetColorString(string resourceName) => null;

            public string GetColorString(int attributeId) => null;
        }

        private class NoThemeService : IThemeService
        {
            public void SetTheme(ThemeColor theme)
            {
            }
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
            /// <summary>
            /// Hands back the MvxVisibility value itself, boxed, so bindings see the enum.
            /// </summary>
            public object ToNative(MvxVisibility visibility) => visibility;
        }

        private class NoUpdateService : IUpdateService
        {
            /// <summary>
            /// No version is ever offered, and IsNewerVersionAvailable is false whether or not a
            /// skip version is set.
            /// </summary>
            public string GetAvaliableVersion() => null;

            public void Update()
            {
            }

            public bool IsNewerVersionAvailable(bool isSkipVersion) => false;
        }

        private class ClosedSerialPort : IInformationSerialPortAdapter
        {
            /// <summary>
            /// The port never reports itself open, and OpenPort throws IOException, so every
            /// connection attempt through either adapter fails. Reads return empty arrays and
            /// writes are dropped. The timeouts are only stored.
            /// </summary>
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
            /// <summary>
            /// Both ports are reported free, so nothing is blocked on a port being in use.
            /// </summary>
            public bool IsMonitoringPortInUse => false;
            public bool IsConfigurationPortInUse => false;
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

            /// <summary>
            /// Returns the singleton registered in the constructor, or the one a RegisterShell
            /// override put in its place; "as" yields null when that object does not derive from
            /// AddConnectionBaseViewModel.
            /// </summary>
            protected override AddConnectionBaseViewModel AddConnectionViewModel => Mvx.IoCProvider.GetSingleton<IAddConnectionViewModel>() as AddConnectionBaseViewModel;

            /// <summary>
            /// As the shell's settings save: the selected connection becomes the one in use.
            /// </summary>
            public override void SaveConfigurationCommand()
            {
                // The base save runs first; the selected connection is then copied into the
                // configuration.
                base.SaveConfigurationCommand();
                var configuration = (AppConfigurationBase)_appConfigurationService.GetConfiguration();
                // Single throws InvalidOperationException unless exactly one connection is
                // selected.
                var selected = ConnectionsGroup.Single(c => c.IsSelected);
                configuration.ConnectionId = selected.Id;
                configuration.ConnectionType = selected.Type;
                // Called only after both fields are set.
                _appConfigurationService.SetDependent();
            }
        }

        private class FolderDialogs : IWindowsDialogService
        {
            private readonly Queue<string> _answers;

            public FolderDialogs(Queue<string> answers)
            {
                _answers = answers;
            }

            /// <summary>
            /// Each open or save dialog takes one queued path; with the queue empty it returns
            /// null, which counts as cancelled. The filters, extension and suggested name are
            /// ignored.
            /// </summary>
            public string GetPathToFileOpen(IEnumerable<string> filters, string defaultExtension, string fileName = null) => _answers.TryDequeue(out var path) ? path : null;

            public string GetPathToFileSave(IEnumerable<string> filters, string defaultExtension, string fileName = null) => _answers.TryDequeue(out var path) ? path : null;
        }
    }
}
