/*
 * Checks the event history's file export and import, and the monitor log's writing of events to a
 * file. Event builds a LogEvent whose id is also the seconds of its timestamp, so each test event
 * gets its own time. Both tests start a shell, take the desktop view model from the Mvx container,
 * and call Answer before the action that uses the chosen file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Monitor;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.ControlPanelStatusViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.EventsHistoryViewModels;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Shell
{
    [Collection("Mvx")]
    public class LogFilesTests
    {
        /// <summary>
        /// The id is used as the seconds field, so it must stay between 0 and 59, or the DateTime
        /// constructor throws.
        /// </summary>
        private static LogEvent Event(int id, string text) => new LogEvent(new DateTime(2026, 3, 4, 5, 6, id), null) { Id = id, Text = text };

        [Fact]
        public async Task TheEventsHistoryExportedAsCsvImportsAgainAndItsEncryptedElgExportReadsBack()
        {
            var shell = new ShellStart();
            await shell.Start();
            var history = (EventsHistoryDesktopViewModel)Mvx.IoCProvider.Resolve<IEventsHistoryViewModel>();
            // One text holds a semicolon and the other holds quotes, so the CSV round trip has to
            // keep both of these inside a single field.
            history.LogEvents.AddRange(new[] { Event(0, "Arming; partition 1"), Event(1, "Alarm \"zone 2\"") });

            var csv = shell.Answer("history.csv");
            await history.SaveToFileCommand();
            // Clearing first makes the assertion see only the events that the import brings back,
            // in their original order.
            history.ClearCommand();
            await history.ImportFromFile(csv);
            Assert.Equal(new[] { "Arming; partition 1", "Alarm \"zone 2\"" }, history.LogEvents.Select(e => e.Text));

            // No history was read from a device, so the encrypted export holds none.
            var elg = shell.Answer("history.elg");
            await history.SaveToFileCommand();
            // The history still holds the two CSV events at this point, so an empty result shows
            // that the import replaced the list with the file's contents.
            await history.ImportFromFile(elg);
            Assert.Empty(history.LogEvents);
            // Reading the encrypted file shows no info dialog, so an empty export imports without
            // an error.
            Assert.Empty(shell.Shown.OfType<Application.Core.MvvmApp.ViewModels.InfoDialogViewModel>());
        }

        [Fact]
        public async Task TheMonitorLogWritesEachEventToTheChosenFileUntilItIsTurnedOff()
        {
            var shell = new ShellStart();
            await shell.Start();
            var log = (ControlPanelLogDesktopViewModel)Mvx.IoCProvider.Resolve<IControlPanelLogViewModel>();
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            var path = shell.Answer("monitor.csv");

            // The file is chosen before logging starts, and each event published while
            // IsFileLogging is true adds one line to it.
            log.IsFileLogging = true;
            messenger.Publish(new ReceivedSingleEventMessage(this, Event(1, "Arming")));
            messenger.Publish(new ReceivedSingleEventMessage(this, Event(2, "Disarming")));
            log.IsFileLogging = false;
            // This event arrives after logging is turned off, so it must not appear in the file.
            messenger.Publish(new ReceivedSingleEventMessage(this, Event(3, "Alarm")));

            // Events rebuilt with the same id and text give the same CSV line, and the file must
            // hold exactly these two lines in order.
            Assert.Equal(new[] { Event(1, "Arming").ToStringCSV(), Event(2, "Disarming").ToStringCSV() }, File.ReadAllLines(path));
        }
    }
}
