/*
 * Checks the texts and results of two confirmation dialogs: the warning after a migration that
 * leaves out a wireless device, and the question about saving before another configuration is
 * loaded. StartWithNew starts a shell and creates a new configuration of the given model. Its
 * NewConfigurationViewModel is returned for the migration test. Both tests read and change the
 * shared IDataContext through Context.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Models.Emi;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using MvvmCross;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.ConfigurationViewModels.NewConfigurationViewModels.ImportViews;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Shell
{
    /// <summary>
    /// The questions DialogAssistant builds, answered as the user would.
    /// </summary>
    [Collection("Mvx")]
    public class QuestionsTests
    {
        private static IDataContext Context => Mvx.IoCProvider.Resolve<IDataContext>();

        private static async Task<(ShellStart Shell, NewConfigurationViewModel NewConfiguration)> StartWithNew(DeviceType type)
        {
            var shell = new ShellStart();
            await shell.Start();
            var newConfiguration = Mvx.IoCProvider.IoCConstruct<NewConfigurationViewModel>();
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Single(d => d.Type == type));
            return (shell, newConfiguration);
        }

        [Fact]
        public async Task AMigrationThatLeavesOutAWirelessDeviceTheTargetCantTakeNamesItInItsWarning()
        {
            var (shell, newConfiguration) = await StartWithNew(DeviceType.CPX200NB);
            // A wireless device is created by the service. The test checks that it is named in the
            // warning after migrating to the CPX230NWB.
            var camera = Mvx.IoCProvider.Resolve<IWirelessDeviceService>().GetDeviceInstance(0x02000077, 1, 0);
            // The file is serialized directly: the current configuration, this one wireless
            // device, and empty smart device and user lists.
            File.WriteAllBytes(Path.Combine(shell.Folder, "old.emi"), Mvx.IoCProvider.Resolve<IEmiService>().Serialize(new EmiConfigInputModel
            {
                Type = "CPX200NB",
                Config = Context.CurrentContext.Config,
                HasJsonConfiguration = true,
                WirelessDevices = new List<WirelessDevice> { camera },
                SmartDevices = new List<SmartDevice>(),
                Users = new List<User>()
            }));

            newConfiguration.MigrateCommand();
            var migration = Assert.IsType<MigrationDesktopViewModel>(shell.Shown.Last());
            shell.Answer("old.emi");
            migration.GetPathToFileCommand();
            migration.SetTargetDeviceCommand(migration.Devices.Single(d => d.Type == DeviceType.CPX230NWB));
            migration.MigrateCommand();

            // The warning appears asynchronously after MigrateCommand, so the test waits for it
            // before reading it.
            await ShellStart.Until(() => shell.Shown.LastOrDefault() is ConfirmationDialogViewModel);
            var warning = (ConfirmationDialogViewModel)shell.Shown.Last();
            // The migration still switches to the target model, even while it warns about the
            // device that was left out.
            Assert.Equal(DeviceType.CPX230NWB, Context.CurrentContext.Type);
            // The message is the resource text, a blank line, and then the device's name and its
            // type and serial number, separated by a space.
            Assert.Equal(Resource.ImportedConfigurationNotLoaded + "\n\n" + $"{camera.Name} {camera.TypeAndSerialNumber}", warning.ConfirmationMessage);
        }

        [Fact]
        public async Task TheSaveQuestionKeepsAnEditedConfigurationOpenUnlessItsChangesAreDiscarded()
        {
            var (shell, _) = await StartWithNew(DeviceType.CPX230NWB);
            var main = (MainViewModel)shell.Shown[0];
            // The clone is taken before the installer code changes, so the open configuration
            // differs from its file copy, and that difference is the edit that the question is
            // about.
            Context.FileContext = Mvx.IoCProvider.Resolve<IDeviceService>().GetDeviceClone(Context.CurrentContext);
            Mvx.IoCProvider.Resolve<IMemoryMapService>().SetParam<CpxInstallerCode>(Context.CurrentContext.Config, "135792");

            // The task waits for the answer to the question, so it is awaited only after a button
            // is pressed.
            var kept = main.CanLoadNewConfig();
            var question = Assert.IsType<ConfirmationDialogViewModel>(shell.Shown.Last());
            Assert.Equal((Resource.SaveCurrentConfigurationHeader, Resource.SaveCurrentConfigurationQuestion), (question.Title, question.ConfirmationMessage));
            question.CancelCommand();
            // Cancelling keeps the configuration open, and the call returns false.
            Assert.False(await kept);

            var discarded = main.CanLoadNewConfig();
            ((ConfirmationDialogViewModel)shell.Shown.Last()).Action2Command();
            // Action2Command makes the same call return true, which lets a new configuration load.
            Assert.True(await discarded);
        }
    }
}
