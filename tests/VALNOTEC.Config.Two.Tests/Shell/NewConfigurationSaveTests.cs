/*
 * Checks that new configurations of every model save without validation errors, that a panel read
 * in its factory state can be written back, and that the account number and wireless serial rules
 * work as expected. New creates a configuration on a PanelDesktop with no panel. Save calls Answer
 * with the file name and then starts the save view model's action. The result is typed as object,
 * so tests cast it to bool. When a save is refused, ValidatorAssistant.FirstWrongField holds the
 * row that caused it.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.Resources;
using Application.Core.Utils;
using MvvmCross;
using Panel;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using VALNOTEC.Config.Two.Tests.Panel;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Shell
{
    [Collection("Mvx")]
    public class NewConfigurationSaveTests
    {
        /// <summary>
        /// Starts the program without a panel and creates a new configuration of the model.
        /// </summary>
        private static PanelDesktop New(DeviceType model)
        {
            var desktop = new PanelDesktop(null);
            var newConfiguration = desktop.RightMenu<NewConfigurationViewModel>();
            // Single requires the model to appear exactly once across control panels and
            // transmitters together.
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Concat(newConfiguration.Transmitters).Single(d => d.Type == model));
            return desktop;
        }

        private static Task<object> Save(PanelDesktop desktop, string fileName)
        {
            desktop.Start.Answer(fileName);
            return ((SaveConfigurationDesktopViewModel)Mvx.IoCProvider.Resolve<ISaveConfigurationViewModel>()).RenavigateAction();
        }

        [Fact]
        public async Task ANewConfigurationOfEveryModelIsSavedAsItIs()
        {
            var desktop = new PanelDesktop(null);
            var newConfiguration = desktop.RightMenu<NewConfigurationViewModel>();
            // Each model is created in turn on the same desktop and saved under its own type name.
            // A failure message names the model and the text of the first invalid row.
            foreach (var device in newConfiguration.ControlPanels.Concat(newConfiguration.Transmitters).ToList())
            {
                newConfiguration.NewConfigurationCommand(device);

                Assert.True((bool)await Save(desktop, $"{device.Type}.emi"), $"{device.Type}: {(ValidatorAssistant.FirstWrongField as ListItemModel)?.Text}");
                Assert.True(File.Exists(Path.Combine(desktop.Start.Folder, $"{device.Type}.emi")));
            }
        }

        [Fact]
        public async Task APanelInItsFactoryStateIsReadAndWrittenAsItIs()
        {
            // The read succeeds with "2468", the same code the simulated panel was built with.
            var desktop = new PanelDesktop(new SimulatedPanel(DeviceType.CPX300W, 0x00C0FFEE, "0105", "2468"));
            Assert.True(await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468"));

            var main = (MainViewModel)desktop.Start.Shown[0];
            // Opening the write dialog runs validation. A null FirstWrongField means the
            // configuration read from the panel passes unchanged.
            main.SetContent(main.RightMenuModelsDevice.OfType<MenuItemModel>().Single(m => m.Content is WriteConfigurationDialogViewModel), false);
            Assert.Null(ValidatorAssistant.FirstWrongField);
            // The write must wait until the dialog is actually shown.
            await PanelDesktop.Until(() => desktop.Shown<WriteConfigurationDialogViewModel>() != null);

            Assert.True(await ConfigurationJobsTests.Write(desktop));
        }

        [Fact]
        public async Task AnAccountNumberLeftEmptyUnderItsTickedBoxIsRefusedUntilItIsTypedIn()
        {
            var desktop = New(DeviceType.CPX230NWB);
            var page = desktop.LeftMenu<EventsModifiersViewModel>();
            ((CheckableListItemModel)PanelDesktop.Row(page, Resource.SystemAccount)).CheckedObservable = true;

            Assert.False((bool)await Save(desktop, "refused.emi"));
            // The save is refused, and the field it points to is the empty account number. Filling
            // in that field makes the next save succeed.
            var number = Assert.IsType<HexTextListItemModel>(ValidatorAssistant.FirstWrongField);
            number.ObservableValue = "1A2B";
            Assert.True((bool)await Save(desktop, "saved.emi"));
        }

        [Fact]
        public async Task AWirelessSerialTypedWithItsEightHexDigitsIsAccepted()
        {
            var desktop = New(DeviceType.CPX230NWB);
            desktop.LeftMenu<ZonesAndDevicesViewModel>().AddZoneOrDeviceCommand();
            var dialog = Assert.IsType<AddZoneOrDeviceDialogDesktopViewModel>(desktop.Start.Shown.Last());
            dialog.WirelessDeviceSelectedCommand();

            ((TextListItemModel)PanelDesktop.Row(dialog, Resource.SerialNumber)).ObservableValue = 0x01234567u.WirelessDeviceSerialNumberToString(true);

            // An empty ZonesInfo and IsCorrectDevice set to true show that the dialog accepts the
            // device.
            Assert.Equal(string.Empty, dialog.ZonesInfo);
            Assert.True(dialog.IsCorrectDevice);
        }
    }
}
