using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Application.Core.Desktop.Services;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using MvvmCross.IoC;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels.SmartHomeViewModels;
using VALNOTEC.Config.Two.Desktop.Models;
using VALNOTEC.Config.Two.Desktop.Services;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.ControlPanelStatusViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.EventsHistoryViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.ConfigurationViewModels.NewConfigurationViewModels.ImportViews;
using VALNOTEC.Config.Two.Desktop.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels.SmartHomeViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.OthersViewModels.InfoViewModels;

namespace VALNOTEC.Config.Two.Tests.Start
{
    /// <summary>
    /// Starts the core with the shell's file, settings and dialog services and its view models,
    /// registered as Setup registers them. The file dialogs answer with the paths queued by
    /// Answer, in a folder of their own; the settings file lies there too. What needs a window
    /// (the window placement, the ports found through WMI) is left out.
    /// </summary>
    public class ShellStart : DesktopStart
    {
        public string Folder { get; } = Directory.CreateTempSubdirectory("shell").FullName;

        private readonly Queue<string> _answers = new Queue<string>();

        public ShellStart()
            : base(Application.Core.Domain.Connection.ConnectionType.OsmServer)
        {
        }

        /// <summary>
        /// The next file dialog answers with this file of the folder.
        /// </summary>
        public string Answer(string fileName)
        {
            var path = Path.Combine(Folder, fileName);
            _answers.Enqueue(path);
            return path;
        }

        /// <summary>
        /// The shell's settings service on the folder's settings file, as a new start reads it.
        /// </summary>
        public AppConfigurationDesktop ReadSettings()
        {
            return (AppConfigurationDesktop)new Settings(Folder).GetConfiguration();
        }

        /// <summary>
        /// Waits, a few seconds at most, until the condition holds: the view models go on after a
        /// dialog closes on the test's synchronization context.
        /// </summary>
        public static async System.Threading.Tasks.Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                await System.Threading.Tasks.Task.Delay(50);
            }

            Xunit.Assert.True(condition());
        }

        protected override void RegisterShell(IMvxIoCProvider ioc)
        {
            ioc.RegisterType<IFileService, FileDesktopService>();
            ioc.RegisterSingleton<IWindowsDialogService>(new FolderDialogs(_answers));
            ioc.RegisterType<ISystemPortsService, OneUsbPort>();
            ioc.RegisterSingleton<IAppConfigurationService>(new Settings(Folder));

            ioc.RegisterType<IApplicationSettingsViewModel, ApplicationSettingsDesktopViewModel>();
            ioc.RegisterType<IConnectionSettingsViewModel, ConnectionSettingsDesktopViewModel>();
            ioc.RegisterType<ISaveConfigurationViewModel, SaveConfigurationDesktopViewModel>();
            ioc.RegisterType<IOpenConfigurationViewModel, OpenConfigurationDesktopViewModel>();
            ioc.RegisterType<IFirmwareUpdateViewModel, FirmwareUpdateDesktopViewModel>();
            ioc.RegisterType<IEventsHistoryViewModel, EventsHistoryDesktopViewModel>();
            ioc.RegisterType<IControlPanelLogViewModel, ControlPanelLogDesktopViewModel>();
            ioc.RegisterType<IReportIssueViewModel, ReportIssueDesktopViewModel>();
            ioc.RegisterType<IMigrationViewModel, MigrationDesktopViewModel>();
            ioc.RegisterType<ISmartHomeViewModel, SmartHomeDesktopViewModel>();
            ioc.RegisterType<IAddZoneOrDeviceDialogViewModel, AddZoneOrDeviceDialogDesktopViewModel>();
            ioc.RegisterSingleton<IAddConnectionViewModel>(ioc.IoCConstruct<AddConnectionDesktopViewModel>());
        }

        /// <summary>
        /// The shell's settings service with its file in the given folder (the per-user folder
        /// is the XDG one on this machine) and without the main window's placement.
        /// </summary>
        private class Settings : AppConfigurationDesktopService
        {
            public Settings(string folder)
                : base(WithUserFolder(folder), new JsonSerializeService())
            {
            }

            private static IFileService WithUserFolder(string folder)
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
                return new FileDesktopService();
            }

            public override void PrepareConfiguration()
            {
            }
        }

        private class FolderDialogs : IWindowsDialogService
        {
            private readonly Queue<string> _answers;

            public FolderDialogs(Queue<string> answers)
            {
                _answers = answers;
            }

            public string GetPathToFileOpen(IEnumerable<string> filters, string defaultExtension, string fileName = null) => _answers.Dequeue();

            public string GetPathToFileSave(IEnumerable<string> filters, string defaultExtension, string fileName = null) => _answers.Dequeue();
        }

        private class OneUsbPort : ISystemPortsService
        {
            public ICollection<SystemPort> GetUsbPorts() => new List<SystemPort> { new SystemPort { Name = "COM7", Text = "USB (COM7)", PortType = PortType.USB } };

            public ICollection<SystemPort> GetPairedBluetoothDevices() => new List<SystemPort>();

            public ICollection<SystemPort> GetAvailableBluetoothDevices() => new List<SystemPort>();

            public void RefreshAvaliablePorts(CancellationToken token)
            {
            }

            public bool PairDevice(SystemPort device) => false;
        }
    }
}
