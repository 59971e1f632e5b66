/*
 * Checks that changes made in the connection and application settings views reach the settings
 * file, which ShellStart.ReadSettings reads back. Fill completes the add connection dialog the way
 * a user does. That dialog is one singleton, reused for each add and edit, so every Fill sees the
 * ports it detected once at the start.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Connection;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using MvvmCross;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Shell
{
    [Collection("Mvx")]
    public class SettingsTests
    {
        /// <summary>
        /// Fills the shown connection dialog as a user does: the type, the only port and the name.
        /// </summary>
        private static void Fill(AddConnectionDesktopViewModel add, Action chooseType, string name)
        {
            chooseType();
            // Single requires exactly one detected port. The test waits for that before the first
            // Fill.
            add.Ports.SelectedItem = add.Ports.ComboBoxItems.Single();
            add.InformationPorts.SelectedItem = add.InformationPorts.ComboBoxItems.Single();
            ((TextListItemModel)add.ConnectionDefinitionGroup[0]).Value = name;
            add.AddConnectionCommand();
        }

        [Fact]
        public async Task ConnectionsAddedEditedRemovedAndSelectedAreSavedInTheSettingsFile()
        {
            var shell = new ShellStart();
            await shell.Start();
            var settings = (ConnectionSettingsDesktopViewModel)Mvx.IoCProvider.Resolve<IConnectionSettingsViewModel>();
            var add = (AddConnectionDesktopViewModel)Mvx.IoCProvider.GetSingleton<IAddConnectionViewModel>();
            // The dialog finds the ports on a worker as it is built; a user waits while its lists are disabled.
            await ShellStart.Until(() => add.InformationPorts.ComboBoxItems.Count == 1 && !add.IsDetectionOfSystemPorts);

            settings.AddConnectionCommand();
            // Each add is awaited before the next one, so the group grows one entry at a time: 1,
            // then 2, then 3.
            Fill(add, add.GdProgSelectedCommand, "Desk");
            await ShellStart.Until(() => settings.ConnectionsGroup.Count == 1);
            settings.AddConnectionCommand();
            Fill(add, add.SpProgSelectedCommand, "Bench");
            await ShellStart.Until(() => settings.ConnectionsGroup.Count == 2);
            settings.AddConnectionCommand();
            Fill(add, add.MiniProgSelectedCommand, "Spare");
            await ShellStart.Until(() => settings.ConnectionsGroup.Count == 3);

            // The edit reuses the same dialog: Desk is renamed, so there is still exactly one
            // GdProg connection.
            settings.EditConnectionCommand(settings.ConnectionsGroup.Single(c => c.Name == "Desk"));
            Fill(add, add.GdProgSelectedCommand, "Desk 2");
            await ShellStart.Until(() => settings.ConnectionsGroup.Any(c => c.Name == "Desk 2"));
            // Removing Spare leaves no MiniProg connection, which the saved file must show as an
            // empty list.
            Assert.True(await settings.RemoveConnectionCommand(settings.ConnectionsGroup.Single(c => c.Name == "Spare"), false));
            var bench = settings.ConnectionsGroup.Single(c => c.Name == "Bench");
            settings.SelectConnectionCommand(bench);
            // The selected connection is saved as the settings file's current connection ID and
            // type.
            settings.SaveConfigurationCommand();

            var saved = shell.ReadSettings();
            Assert.Equal("Desk 2", saved.GdProgConnections.Single().Name);
            // The port and the information port are both the single detected port, whose name the
            // test expects to be COM7.
            Assert.Equal(("Bench", "COM7", "COM7"), (saved.SpProgConnections.Single().Name, saved.SpProgConnections.Single().Port.Name, saved.SpProgConnections.Single().InformationPort.Name));
            Assert.Empty(saved.MiniProgConnections);
            Assert.Equal((bench.Id, ConnectionType.SpProg), (saved.ConnectionId, saved.ConnectionType));
        }

        [Fact]
        public async Task TheApplicationSettingsAreSavedInTheSettingsFile()
        {
            var shell = new ShellStart();
            await shell.Start();
            var applicationSettings = (ApplicationSettingsDesktopViewModel)Mvx.IoCProvider.Resolve<IApplicationSettingsViewModel>();
            ((ComboBoxListItemModel)applicationSettings.GeneralOptionsGroup.Last()).SelectedItem = ThemeColor.Dark;
            applicationSettings.SaveConfigurationCommand();

            var saved = shell.ReadSettings();
            // The language is not changed, so the file holds the language the view started with,
            // together with the dark theme.
            Assert.Equal((applicationSettings.StartingLanguage.Name, ThemeColor.Dark), (saved.LanguageShortcut, saved.Theme));
        }
    }
}
