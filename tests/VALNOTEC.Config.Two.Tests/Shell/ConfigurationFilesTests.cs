/*
 * Checks that a configuration protected by an installer code can be opened, saved as .emi and
 * .cmi, opened again, and migrated, and that a wrong code is refused. StartWithFile writes
 * first.emi directly, without the save dialog. TypeCode answers the code prompt that an open
 * raises, and Rows flattens a list group so nested rows can be filled in. Every step reads and
 * changes the one IDataContext in the static Mvx container, so each assertion sees the context
 * that the previous step left behind. An open or migrate task is started first and awaited only
 * after TypeCode, because it waits on that prompt.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Services;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.ConfigurationViewModels.NewConfigurationViewModels.ImportViews;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Shell
{
    /// <summary>
    /// The Mvx container is static and shared. xUnit runs tests in the same collection one at a
    /// time, so these tests never change it at the same time as each other.
    /// </summary>
    [Collection("Mvx")]
    public class ConfigurationFilesTests
    {
        /// <summary>
        /// This resolves the context again on every access instead of storing it, so each use sees
        /// the context that is registered at that moment.
        /// </summary>
        private static IDataContext Context => Mvx.IoCProvider.Resolve<IDataContext>();

        /// <summary>
        /// Starts the shell and writes first.emi: a new configuration of the model with the
        /// installer code 135792 and the service code 246813.
        /// </summary>
        private static async Task<ShellStart> StartWithFile(DeviceType type)
        {
            var shell = new ShellStart();
            await shell.Start();
            var newConfiguration = Mvx.IoCProvider.IoCConstruct<NewConfigurationViewModel>();
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Single(d => d.Type == type));
            var memoryMap = Mvx.IoCProvider.Resolve<IMemoryMapService>();
            memoryMap.SetParam<CpxServiceCode>(Context.CurrentContext.Config, "246813");
            memoryMap.SetParam<CpxInstallerCode>(Context.CurrentContext.Config, "135792");
            // The clone is taken after both codes are set, so FileContext matches CurrentContext
            // when the file content is produced.
            Context.FileContext = Mvx.IoCProvider.Resolve<IDeviceService>().GetDeviceClone(Context.CurrentContext);
            // The bytes go straight to disk in the shell folder, so the open tests start from an
            // existing file without going through the save view model.
            File.WriteAllBytes(Path.Combine(shell.Folder, "first.emi"), Mvx.IoCProvider.Resolve<IConfigurationService>().GetFileContent(true));
            return shell;
        }

        /// <summary>
        /// Types the code into the access prompt that opening a protected file shows.
        /// </summary>
        private static AccessToEmiFileDialogViewModel TypeCode(ShellStart shell, string code)
        {
            // IsType fails the test if any other view is on top, for example when the open did not
            // ask for a code at all.
            var prompt = Assert.IsType<AccessToEmiFileDialogViewModel>(shell.Shown.Last());
            ((PasswordTextListItemModel)prompt.PasswordGroup.Single()).Value = code;
            // After a wrong code the prompt stays shown, with ErrorVisible set, as the last test
            // checks.
            prompt.OpenCommand();
            return prompt;
        }

        private static IEnumerable<ListItemModel> Rows(ListItemModel item)
        {
            // The recursion yields the item itself, then the rows of each of its Items, then those
            // of its SubGroups when it is a GroupListItemModel. Null lists count as empty.
            // Example: a group with two items and one subgroup holding one item gives five rows:
            // the group, item 1, item 2, the subgroup and its item.
            return new[] { item }.Concat((item.Items ?? new List<ListItemModel>()).Concat((item as GroupListItemModel)?.SubGroups ?? new List<ListItemModel>()).SelectMany(Rows));
        }

        [Fact]
        public async Task AProtectedEmiOpensWithItsCodeAndIsSavedAsEmiAndCmiThatOpenAgainButNotWithAWrongCode()
        {
            var shell = await StartWithFile(DeviceType.CPX230NWB);
            var open = (OpenConfigurationDesktopViewModel)Mvx.IoCProvider.Resolve<IOpenConfigurationViewModel>();
            shell.Answer("first.emi");
            // The task is only started here: it completes after TypeCode answers the prompt, so
            // awaiting it first would never finish.
            var opening = open.RenavigateAction();
            TypeCode(shell, "135792");
            Assert.Equal(true, await opening);
            // The installer code opens the file with Installer rights. The service code gives
            // Admin rights, as checked further on.
            Assert.Equal(AuthorizationType.Installer, Context.CurrentContext.AuthorizationType);
            // The pages read the opened configuration as they appear; the account numbers a save
            // asks for are typed in.
            var pages = ((MainViewModel)shell.Shown[0]).LeftMenuTabs.Select(t => t.Content).OfType<IMvxViewModel>().ToList();
            pages.ForEach(p => p.ViewAppearing());
            var contactId = pages.OfType<EventsModifiersViewModel>().Single().ContactIdGroup;
            // Rows reaches account numbers at any depth of the contact ID group, and each one gets
            // a value so that the save passes validation.
            foreach (var number in Rows(contactId).OfType<HexTextListItemModel>())
            {
                number.Value = "1234";
            }

            var save = (SaveConfigurationDesktopViewModel)Mvx.IoCProvider.Resolve<ISaveConfigurationViewModel>();
            // Answer is called before each save, and its return value is the path that is read
            // back. The same command writes an .emi or a .cmi, depending on the name given.
            var emi = shell.Answer("saved.emi");
            Assert.Equal(true, await save.RenavigateAction());
            var cmi = shell.Answer("saved.cmi");
            Assert.Equal(true, await save.RenavigateAction());
            // The two formats must produce different bytes for the same configuration.
            Assert.NotEqual(File.ReadAllBytes(emi), File.ReadAllBytes(cmi));
            // A file given on the command line is handed on as a configuration by its kind.
            Assert.All(new[] { emi, cmi }, path => Assert.Equal(FileExtension.Cpx, Mvx.IoCProvider.Resolve<IFileService>().GetExtensionFromPath(path)));
            Assert.Equal(FileExtension.Unknown, Mvx.IoCProvider.Resolve<IFileService>().GetExtensionFromPath("notes.txt"));

            // When the code is passed in, the file opens without showing the prompt.
            Assert.True(await open.LoadConfiguration(emi, "246813", false));
            Assert.Equal(AuthorizationType.Admin, Context.CurrentContext.AuthorizationType);
            // A .cmi opens with a null code, and it keeps the model and the installer code saved
            // from the .emi.
            Assert.True(await open.LoadConfiguration(cmi, null, false));
            Assert.Equal(DeviceType.CPX230NWB, Context.CurrentContext.Type);
            Assert.Equal("135792", Mvx.IoCProvider.Resolve<IMemoryMapService>().GetParam<CpxInstallerCode>(Context.CurrentContext.Config).Value);

            // The code "1234" is wrong, so the prompt appears. A second wrong code, typed there,
            // sets ErrorVisible, and closing the prompt makes the load return false.
            var wrong = open.LoadConfiguration(emi, "1234", false);
            var prompt = TypeCode(shell, "4321");
            Assert.True(prompt.ErrorVisible);
            await prompt.CloseCommand();
            Assert.False(await wrong);
        }

        [Fact]
        public async Task AnEmiChosenInTheMigrationDialogBecomesAConfigurationOfTheChosenModel()
        {
            var shell = await StartWithFile(DeviceType.CPX200NB);
            var migration = (MigrationDesktopViewModel)Mvx.IoCProvider.Resolve<IMigrationViewModel>();
            // The navigation task resolves only after the migration finishes, so it is awaited at
            // the end.
            var migrated = Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<int, bool>(migration, 0);
            shell.Answer("first.emi");
            migration.GetPathToFileCommand();
            // The target is any model other than the file's own, so this is a real change of
            // model.
            var target = migration.Devices.First(d => d.Type != DeviceType.CPX200NB);
            migration.SetTargetDeviceCommand(target);
            migration.MigrateCommand();
            TypeCode(shell, "135792");

            Assert.True(await migrated);
            // After the code is accepted, the current configuration has the chosen model and no
            // longer the model stored in the file.
            Assert.Equal(target.Type, Context.CurrentContext.Type);
        }
    }
}
