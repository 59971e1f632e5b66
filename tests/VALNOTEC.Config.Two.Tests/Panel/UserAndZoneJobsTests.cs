/*
 * Checks the users page's administrator prompt and the zones page's add dialog on new, loaded or
 * read configurations. OpenTheUsersPage selects the users tab, answers the
 * AccessToModifyUsersDialogViewModel with a code and waits until the users page is shown, so a
 * test passes only if that code opens it. The zone test adds a wired zone and a wireless detector,
 * writes the configuration to a simulated panel and reads it back to check both.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Users;
using Application.Core.Models.Emi;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using MvvmCross;
using Panel;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.ViewModels;
using Xunit;
using static VALNOTEC.Config.Two.Tests.Panel.PanelDesktop;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    [Collection("Mvx")]
    public class UserAndZoneJobsTests
    {
        private const uint Serial = 0x00C0FFEE;

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task TheUsersPageOpensWithTheAdministratorsCode(bool newConfiguration)
        {
            // A new configuration needs no panel, so the desktop gets none; otherwise a CPX230NWB
            // with code 2468 is read first.
            var desktop = new PanelDesktop(newConfiguration ? null : new SimulatedPanel(DeviceType.CPX230NWB, Serial, "0105", "2468"));
            if (newConfiguration)
            {
                var create = desktop.RightMenu<NewConfigurationViewModel>();
                create.NewConfigurationCommand(create.ControlPanels.Single(d => d.Type == DeviceType.CPX230NWB));
            }
            else
            {
                await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            }

            // Either way the administrator code 1234 opens the page.
            await OpenTheUsersPage(desktop, "1234");
        }

        [Fact]
        public async Task AFileWithoutUsersOpensTheUsersPageWithTheDefaultAdministratorCodeOfTheStoredLength()
        {
            var desktop = new PanelDesktop(null);
            var create = desktop.RightMenu<NewConfigurationViewModel>();
            create.NewConfigurationCommand(create.ControlPanels.Single(d => d.Type == DeviceType.CPX230NWB));
            var config = Context.CurrentContext.Config;
            // Stores a user code length of 6 and saves the configuration as a file with an empty
            // users list, then loads that file as the current configuration.
            Mvx.IoCProvider.Resolve<IMemoryMapService>().SetParam<CpxUserCodeLength>(config, (byte)6);
            var file = Mvx.IoCProvider.Resolve<IEmiService>().Serialize(new EmiConfigInputModel { Type = "CPX230NWB", Config = config, HasJsonConfiguration = true, Users = new List<User>() });
            Assert.True(await Mvx.IoCProvider.Resolve<IConfigurationService>().LoadConfiguration(file, true, null, false));

            // With no users in the file the administrator code follows the stored length: six
            // digits give 123456, where the previous test used 1234.
            await OpenTheUsersPage(desktop, "123456");
        }

        /// <summary>
        /// Opens the users page from the left menu and answers its prompt with the code.
        /// </summary>
        private static async Task OpenTheUsersPage(PanelDesktop desktop, string adminCode)
        {
            // The first shown view model is the main window with the left menu.
            var main = (MainViewModel)desktop.Start.Shown[0];
            main.LeftMenuSelectedItem = main.LeftMenuTabs.OfType<MenuItemModel>().Single(t => t.Content is UsersViewModel);
            await desktop.Until<AccessToModifyUsersDialogViewModel>(prompt =>
            {
                prompt.Value = adminCode;
                prompt.OpenCommand();
            });

            // The page is open once UsersViewModel is the last shown view model; a refused code
            // never gets there and Until fails after 30 seconds.
            await Until(() => desktop.Start.Shown.Last() is UsersViewModel);
        }

        [Theory]
        [InlineData(DeviceType.CPX200NB)]
        [InlineData(DeviceType.CPX230NWB)]
        public async Task AZoneAndARadioDetectorOnAWiredLineAreWrittenAndReadBack(DeviceType model)
        {
            // Each model gets its own simulated panel; the steps are the same for both.
            var desktop = new PanelDesktop(new SimulatedPanel(model, Serial, "0105", "2468"));
            await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            var zones = desktop.LeftMenu<ZonesAndDevicesViewModel>();
            zones.AddZoneOrDeviceCommand();
            await desktop.Until<AddZoneOrDeviceDialogBaseViewModel>(add =>
            {
                // A wired input named Hall on the last zone number offered; the check below
                // expects it back as the last wired input.
                add.WiredInputSelectedCommand();
                ((TextListItemModel)Row(add, Resource.Name)).Value = "Hall";
                var zone = (ComboBoxListItemModel)Row(add, Resource.ZoneNumber);
                zone.SelectedItemObservable = zone.ComboBoxItems.Last();
                add.AddCommand();
            });
            zones.AddZoneOrDeviceCommand();
            await desktop.Until<AddZoneOrDeviceDialogBaseViewModel>(add =>
            {
                // The second device is added from a scanned wireless serial number, on the first
                // zone number offered.
                add.ScannedSerialNumber(0x01000456u.WirelessDeviceSerialNumberToString(true));
                var zone = (ComboBoxListItemModel)Row(add, Resource.ZoneNumber);
                zone.SelectedItemObservable = zone.ComboBoxItems.First();
                add.AddCommand();
            });
            // The page is pushed into the context on each poll until the wireless input appears
            // there.
            await PanelDesktop.Until(() =>
            {
                zones.UpdateContext(Context.CurrentContext);
                return ((ICpxDevice)Context.CurrentContext).WirelessInputs.Count == 1;
            });

            Assert.True(await ConfigurationJobsTests.Write(desktop));
            Assert.True(await desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand());
            desktop.LeftMenu<ZonesAndDevicesViewModel>().UpdateContext(Context.CurrentContext);

            var panel = (ICpxDevice)Context.CurrentContext;
            // With N wired inputs on the model, the last zone comes back as the single wired
            // input, named Hall, with Id N - 1, and the detector as the single wireless input with
            // serial 0x01000456 and Id 0.
            Assert.Equal(("Hall", panel.Counts.WiredInputs - 1), panel.WiredInputs.Select(i => (i.Name, (int)i.Id)).Single());
            Assert.Equal((0x01000456u, 0), panel.WirelessInputs.Select(i => (i.WirelessDevice.SerialNumber, (int)i.Id)).Single());
        }
    }
}
