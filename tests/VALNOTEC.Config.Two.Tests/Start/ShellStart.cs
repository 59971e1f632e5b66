using System;
using System.Collections.Generic;
using System.Threading;
using Application.Core.Desktop.Services;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using MvvmCross.IoC;
using VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels;
using VALNOTEC.Config.Two.Desktop.Models;
using VALNOTEC.Config.Two.Desktop.Services;
using VALNOTEC.Config.Two.Desktop.ViewModels;

namespace VALNOTEC.Config.Two.Tests.Start
{
    /// <summary>
    /// Starts the core with the shell's settings service and its connection settings and list,
    /// registered as Setup registers them; the settings file lies in the start's folder. What
    /// needs a window (the window placement, the ports found through WMI) is left out.
    /// </summary>
    public class ShellStart : DesktopStart
    {
        public ShellStart()
            : base(Application.Core.Domain.Connection.ConnectionType.OsmServer)
        {
        }

        /// <summary>
        /// The shell's settings service on the folder's settings file, as a new start reads it.
        /// </summary>
        public AppConfigurationDesktop ReadSettings()
        {
            return (AppConfigurationDesktop)new Settings(Folder).GetConfiguration();
        }

        /// <summary>
        /// Waits until the condition holds, as the device-job tests do: the view models go on
        /// after a dialog closes on the test's synchronization context.
        /// </summary>
        public static System.Threading.Tasks.Task Until(Func<bool> condition) => VALNOTEC.Config.Two.Tests.Panel.PanelDesktop.Until(condition);

        protected override void RegisterShell(IMvxIoCProvider ioc)
        {
            ioc.RegisterType<ISystemPortsService, OneUsbPort>();
            ioc.RegisterSingleton<IAppConfigurationService>(new Settings(Folder));
            ioc.RegisterType<IConnectionSettingsViewModel, ConnectionSettingsDesktopViewModel>();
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
