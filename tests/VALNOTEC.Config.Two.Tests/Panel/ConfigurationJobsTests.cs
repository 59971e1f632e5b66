/*
 * Runs the program's read, write, restore-defaults and wrong-model jobs against a SimulatedPanel
 * through PanelDesktop, which opens pages from the left and right menus and answers dialogs. Each
 * test builds a fresh desktop over a panel made from a model, a serial number and two code
 * strings. After the job it checks the configuration held in Context.CurrentContext.
 * ChangeAndWrite and Write are also used by other test classes. ChangeAndWrite reads with code
 * "2468", sets the SIM 1 PIN to "4321" and writes. Write opens the write dialog, types "2468" and
 * starts it.
 */
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using MvvmCross;
using Panel;
using VALNOTEC.Config.Two.Core.ViewModels;
using Xunit;
using static VALNOTEC.Config.Two.Tests.Panel.PanelDesktop;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    [Collection("Mvx")]
    public class ConfigurationJobsTests
    {
        /// <summary>
        /// The same serial number feeds the panel and the read assertions.
        /// </summary>
        private const uint Serial = 0x00C0FFEE;

        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets an unused panel.
        /// </summary>
        private readonly SimulatedPanel _panel = new SimulatedPanel(DeviceType.CPX230NWB, Serial, "0105", "2468");

        [Fact]
        public async Task ReadingShowsThePanelsConfigurationAndAWrongCodeIsAskedForAgain()
        {
            var desktop = new PanelDesktop(_panel);

            // WithCodes answers the code prompts in order: "1357" is refused, the program asks
            // again, and "2468" lets the read finish true.
            Assert.True(await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "1357", "2468"));

            Assert.Equal(DeviceType.CPX230NWB, Context.CurrentContext.Type);
            Assert.Equal(Serial, Context.CurrentContext.SerialNumber);
            Assert.Equal(DeviceType.CPX230NWB, Context.ObservableDevice.Type);
            // A new simulated panel holds the blank configuration of its model, and the read must
            // reproduce it exactly.
            Holds(Blank(DeviceType.CPX230NWB), Context.CurrentContext.Config);
        }

        [Fact]
        public async Task AfterThreeWrongCodesEvenTheRightOneIsRefusedAndTheProgramAsksAsForABlockedDevice()
        {
            var desktop = new PanelDesktop(_panel);
            // The read is started but not awaited, so its code prompts can be answered one at a
            // time below.
            var read = desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand();

            foreach (var code in new[] { "1111", "2222", "2468" })
            {
                await desktop.EnterCode(code);
            }

            // The prompt reached after these codes must be the blocked-device one, and the read
            // then ends false.
            Assert.Equal(PasswordDialogType.DeviceTemporarilyBlocked, (await desktop.EnterCode(null)).DialogType);
            Assert.False(await read);
        }

        [Fact]
        public async Task AConfigurationChangedInThePagesAndWrittenIsReadBackEqual()
        {
            var desktop = new PanelDesktop(_panel);
            var written = await ChangeAndWrite(desktop);

            Assert.True(await desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand());

            // Reads the SIM 1 PIN parameter straight from the read-back memory map, as well as
            // comparing the whole configuration.
            Assert.Equal("4321", Mvx.IoCProvider.Resolve<IMemoryMapService>().GetParam<CpxSim1CardPin>(Context.CurrentContext.Config).Value);
            Holds(written, Context.CurrentContext.Config);
        }

        [Theory]
        [InlineData(DeviceType.CPX230NWB)]
        [InlineData(DeviceType.CPX300W)]
        public async Task AUserAddedOnTheUsersPageIsWrittenToThePanelAndReadBack(DeviceType model)
        {
            // A separate panel per model, so the theory runs once on each model.
            var desktop = new PanelDesktop(new SimulatedPanel(model, Serial, "0105", "2468"));
            await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            var page = desktop.LeftMenu<UsersViewModel>();
            page.AddUserCommand();
            // The code length comes from the device model, so the code fits each model's rule.
            var code = new string('5', Context.ObservableDevice.AccessCodeLength);
            ((TextListItemModel)Row(page.UserViewModels.Last(), Resource.Name)).ObservableValue = "Anna";
            ((TextListItemModel)Row(page.UserViewModels.Last(), Resource.AccessCode)).ObservableValue = code;
            // Passes the page's edited rows into the current context before the write.
            page.UpdateContext(Context.CurrentContext);

            var write = desktop.RightMenu<WriteConfigurationDialogViewModel>();
            // Called before GeneralOptionsGroup is indexed, in the same order Write uses.
            write.ViewAppearing();
            ((PasswordTextListItemModel)write.GeneralOptionsGroup[0]).Value = "2468";
            // Ticks the Users section among the write options so the new user is sent.
            write.GeneralOptionsGroup[1].Items.OfType<CheckableListItemModel>().First(i => i.Text.StartsWith(Resource.Users)).CheckedObservable = true;
            Assert.True(await write.StartWriteConfigurationCommand());
            Assert.True(await desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand());

            Assert.Contains(((ICpxDevice)Context.CurrentContext).Users, u => u.Name == "Anna" && u.Code == code);
        }

        [Fact]
        public async Task RestoringTheDefaultsLeavesTheBlankConfigurationForTheNextRead()
        {
            var desktop = new PanelDesktop(_panel);
            await ChangeAndWrite(desktop);

            var restore = desktop.RightMenu<RestoreDefaultsViewModel>();
            // The restore is started but not awaited. Until then waits for the confirmation dialog
            // and presses Restore on it.
            var restored = restore.RestoreDefaultsCommand();
            await desktop.Until<RestoreDefaultsDialogViewModel>(d => d.RestoreCommand());
            Assert.True(await restored);

            Assert.True(await desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand());
            // After the restore, a read gives the blank configuration again.
            Holds(Blank(DeviceType.CPX230NWB), Context.CurrentContext.Config);
        }

        [Fact]
        public async Task APanelOfAnotherModelIsRefusedTheOpenConfiguration()
        {
            var desktop = new PanelDesktop(new SimulatedPanel(DeviceType.CPX200NB, Serial, "0105", "2468"));
            var newConfiguration = desktop.RightMenu<NewConfigurationViewModel>();
            // Opens a new CPX230NWB configuration while the connected panel is a CPX200NB.
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Single(d => d.Type == DeviceType.CPX230NWB));

            Assert.False(await Write(desktop));

            // The refusal appears as error text on the progress dialog.
            Assert.Equal(Resource.WrongDeviceType, desktop.Shown<ProgressDialogViewModel>().ErrorText);
        }

        /// <summary>
        /// Reads the panel, changes the SIM PIN on the panel's settings page and writes; gives the
        /// configuration written.
        /// </summary>
        internal static async Task<Application.Core.Domain.MemoryMap.Config> ChangeAndWrite(PanelDesktop desktop)
        {
            await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            var page = desktop.LeftMenu<ControlPanelSettingsViewModel>();
            ((TextListItemModel)Row(page, Resource.SimCardPinTemplate.Replace("{0}", "1"))).Value = "4321";
            page.UpdateContext(Context.CurrentContext);
            Assert.True(await Write(desktop));
            // The configuration object that was written, for the caller to compare with a later
            // read.
            return Context.CurrentContext.Config;
        }

        internal static Task<bool> Write(PanelDesktop desktop)
        {
            var write = desktop.RightMenu<WriteConfigurationDialogViewModel>();
            write.ViewAppearing();
            ((PasswordTextListItemModel)write.GeneralOptionsGroup[0]).Value = "2468";
            return write.StartWriteConfigurationCommand();
        }
    }
}
