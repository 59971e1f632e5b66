/*
 * Drives the configuration service end to end through the MvvmCross container. Each test starts a
 * desktop session with an OsmServer connection and creates a blank panel through
 * NewConfigurationViewModel. It then edits the IDataContext that this fills. Files come from
 * IConfigurationService.GetFileContent or straight from IEmiService, and LoadConfiguration reads
 * them back into FileContext and CurrentContext. GetWhatWasChanged compares those two contexts.
 * For files with access codes, the code given to LoadConfiguration sets the authorization type; a
 * code matching neither stored code opens a dialog, and the load waits for it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Users;
using Application.Core.Models;
using Application.Core.Models.Emi;
using Application.Core.Services;
using MvvmCross;
using MvvmCross.Navigation;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Services
{
    /// <summary>
    /// All these tests use the static Mvx IoC container, and xUnit runs the tests of one collection
    /// one after another, so no test can replace another's registrations mid-run.
    /// </summary>
    [Collection("Mvx")]
    public class ConfigurationServiceTests
    {
        [Fact]
        public async Task ACpx300wFileSavedAndOpenedAgainLoadsWithItsNetworkAndApnSettings()
        {
            var context = await NewConfiguration(DeviceType.CPX300W);
            var memoryMapService = Mvx.IoCProvider.Resolve<IMemoryMapService>();
            var configurationService = Mvx.IoCProvider.Resolve<IConfigurationService>();
            memoryMapService.SetParam<CpxEthernetNetworkParametersAddress>(context.CurrentContext.Config, "192.168.1.20");
            memoryMapService.SetParam<CpxPrimaryNameApn>(context.CurrentContext.Config, "internet.example");
            // A clone of the edited panel is put in FileContext before GetFileContent is called.
            // Clearing it afterwards means the assertions below can only pass if LoadConfiguration
            // sets FileContext again from the file.
            context.FileContext = Mvx.IoCProvider.Resolve<IDeviceService>().GetDeviceClone(context.CurrentContext);
            var file = configurationService.GetFileContent(true);
            context.FileContext = null;

            Assert.True(await configurationService.LoadConfiguration(file, true, null, false));

            Assert.Equal("192.168.1.20", memoryMapService.GetParam<CpxEthernetNetworkParametersAddress>(context.FileContext.Config).Value);
            Assert.Equal("internet.example", memoryMapService.GetParam<CpxPrimaryNameApn>(context.FileContext.Config).Value);
        }

        [Fact]
        public async Task AnOpenedPanelFileWithRadioAndSmartDevicesReportsNothingChanged()
        {
            var context = await NewConfiguration(DeviceType.CPX300W);
            var configurationService = Mvx.IoCProvider.Resolve<IConfigurationService>();
            var wirelessDeviceService = Mvx.IoCProvider.Resolve<IWirelessDeviceService>();
            // The file is built by IEmiService directly, so it holds exactly the three radio
            // devices, the one smart device and the empty user list given here.
            var file = Mvx.IoCProvider.Resolve<IEmiService>().Serialize(new EmiConfigInputModel
            {
                Type = "CPX300W",
                Config = context.CurrentContext.Config,
                HasJsonConfiguration = true,
                WirelessDevices = new[] { 0x010000A7u, 0x06000042u, 0x07000013u }.Select(n => wirelessDeviceService.GetDeviceInstance(n, 1, 0)).ToList(),
                SmartDevices = new List<SmartDevice> { new SmartDeviceWallplug { Node = 5, Manufacturer = 0x010F, Name = "Lamp" } },
                Users = new List<User>()
            });

            Assert.True(await configurationService.LoadConfiguration(file, true, null, false));

            var device = (ICpxDevice)context.CurrentContext;
            Assert.Equal((1, 1, 1, 1), (device.WirelessInputs.Count, device.RemoteControllers.Count, device.SmartTags.Count, device.SmartDevices.Count));
            // Right after a load, both contexts come from the same file, so every change group
            // must be false; a true here would mean that loading alone alters the panel.
            var changed = configurationService.GetWhatWasChanged(context.FileContext, context.CurrentContext);
            Assert.False(changed.SystemConfiguration || changed.UsersGroup || changed.DetectorsGroup || changed.SmartDevices);
        }

        [Fact]
        public async Task AFileWithAnAccessCodeOpensWithTheInstallerOrTheServiceCodeAsTheSavedConfigurationAndAWrongCodeIsRefused()
        {
            // The DesktopStart is kept in a variable because its Shown list is read later to find
            // the access dialog.
            var desktop = new DesktopStart(ConnectionType.OsmServer);
            await desktop.Start();
            var memoryMapService = Mvx.IoCProvider.Resolve<IMemoryMapService>();
            var configurationService = Mvx.IoCProvider.Resolve<IConfigurationService>();
            var context = Mvx.IoCProvider.Resolve<IDataContext>();
            var newConfiguration = Mvx.IoCProvider.IoCConstruct<NewConfigurationViewModel>();
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Single(d => d.Type == DeviceType.CPX230NWB));
            memoryMapService.SetParam<CpxServiceCode>(context.CurrentContext.Config, "246813");
            memoryMapService.SetParam<CpxInstallerCode>(context.CurrentContext.Config, "135792");
            // saved keeps the clone, so the comparison below does not depend on what the loads put
            // into FileContext.
            var saved = context.FileContext = Mvx.IoCProvider.Resolve<IDeviceService>().GetDeviceClone(context.CurrentContext);
            var file = configurationService.GetFileContent(true);

            Assert.True(await configurationService.LoadConfiguration(file, true, "135792", false));
            Assert.Equal((DeviceType.CPX230NWB, AuthorizationType.Installer), (context.CurrentContext.Type, context.CurrentContext.AuthorizationType));
            var changed = configurationService.GetWhatWasChanged(saved, context.CurrentContext);
            Assert.False(changed.SystemConfiguration || changed.UsersGroup || changed.DetectorsGroup || changed.SmartDevices);

            Assert.True(await configurationService.LoadConfiguration(file, true, "246813", false));
            Assert.Equal(AuthorizationType.Admin, context.CurrentContext.AuthorizationType);

            // A code matching neither stored code is not refused at once. The load shows an
            // AccessToEmiFileDialogViewModel and stays pending until that dialog closes. Closing
            // it with IsCorrectCode false makes the load return false and leaves the Admin context
            // from the previous load in place.
            var opened = configurationService.LoadConfiguration(file, true, "1234", false);
            var prompt = Assert.IsType<AccessToEmiFileDialogViewModel>(desktop.Shown.Last());
            Assert.False(opened.IsCompleted);
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(prompt, new AccessToEmiFileResult { IsCorrectCode = false, AuthorizationType = AuthorizationType.None });
            Assert.False(await opened);
            Assert.Equal(AuthorizationType.Admin, context.CurrentContext.AuthorizationType);
        }

        /// <summary>
        /// Runs a fresh desktop start and creates a blank configuration for the given type. Single
        /// throws unless the view model offers that type exactly once, and the filled IDataContext
        /// is returned.
        /// </summary>
        private static async Task<IDataContext> NewConfiguration(DeviceType type)
        {
            await new DesktopStart(ConnectionType.OsmServer).Start();
            var newConfiguration = Mvx.IoCProvider.IoCConstruct<NewConfigurationViewModel>();
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Single(d => d.Type == type));
            return Mvx.IoCProvider.Resolve<IDataContext>();
        }
    }
}
