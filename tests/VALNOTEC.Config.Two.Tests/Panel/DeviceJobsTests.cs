/*
 * Drives the panel jobs other than configuration against a SimulatedPanel: event history, firmware
 * update, live monitoring and adding wireless devices. Each test starts a PanelDesktop over the
 * panel, and most first read the panel with code "2468". Work on the panel side is triggered with
 * Report or Transmit. PanelDesktop.Until then polls until the view model shows the result. Paths
 * come from desktop.Start.Answer, which returns a path for the file dialog. Send uses that path to
 * feed a firmware file to the update page and waits for the update to stop.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Monitor;
using Application.Core.Resources;
using Application.Core.Utils;
using Application.Core.Services;
using Application.Core.Models.NewZoneOrDevice;
using Application.Core.MvvmApp.Models.ListModels;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Messages;
using Panel;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.ControlPanelStatusViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.EventsHistoryViewModels;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    [Collection("Mvx")]
    public class DeviceJobsTests
    {
        private const uint Serial = 0x00C0FFEE;

        /// <summary>
        /// xUnit creates a fresh instance for each test, so each test gets its own panel.
        /// </summary>
        private readonly SimulatedPanel _panel = new SimulatedPanel(DeviceType.CPX230NWB, Serial, "0105", "2468");
        [Fact]
        public async Task TheHistoryShowsWhatHappenedOnThePanelAcrossItsSectors()
        {
            var desktop = new PanelDesktop(_panel);
            // The write leaves the time-update and configuration-changed entries that start the
            // expected history.
            await ConfigurationJobsTests.ChangeAndWrite(desktop);
            for (var call = 0; call < 3; call++)
            {
                // Each of these three reports becomes one of the three matching entries at the end
                // of the expected list.
                _panel.Report(MonitorEventClass.Event, 1, 5);
            }

            var history = desktop.RightMenu<EventsHistoryDesktopViewModel>();
            history.StartConnectionCommand();
            // Waits until sectors are known and the history read has stopped.
            await PanelDesktop.Until(() => history.SectorCount > 0 && !history.IsReadingHistory);

            // The entries span two sectors of the panel's history.
            Assert.Equal(2, history.SectorCount);
            // The save writes to this path, and the import reads it back, so the final list is
            // what passed through the file.
            var elg = desktop.Start.Answer("history.elg");
            await history.SaveToFileCommand();
            await history.ImportFromFile(elg);

            // Expected order: the two entries from the write, then the three reported events.
            Assert.Equal(new[]
            {
                Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE, Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED,
                Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP, Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP,
                Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP
            }, history.LogEvents.Select(e => e.Text));
        }

        [Fact]
        public async Task ASentFirmwareRestartsThePanelWithTheNewVersion()
        {
            var desktop = new PanelDesktop(_panel);
            var update = desktop.RightMenu<FirmwareUpdateDesktopViewModel>();

            // The firmware is built for this model with 3000 zero bytes. Its version value is what
            // the later read must report.
            await Send(desktop, update, "new.efi", path => File.WriteAllBytes(path, SimulatedPanel.BuildFirmware("CPX230NWB", 0x00020300, new byte[3000])));

            Assert.True(update.IsFinished);
            Assert.True(await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468"));
            Assert.Equal(0x00020300u, PanelDesktop.Context.CurrentContext.Firmware);
        }

        [Fact]
        public async Task ADamagedFirmwareOrAPackWithoutThePanelsFirmwareIsRefused()
        {
            var desktop = new PanelDesktop(_panel);
            var update = desktop.RightMenu<FirmwareUpdateDesktopViewModel>();
            var firmware = SimulatedPanel.BuildFirmware("CPX230NWB", 0x00020300, new byte[100]);
            // Inverts one byte, so the file no longer matches what BuildFirmware produced, and the
            // update is refused.
            firmware[50] ^= 0xFF;

            await Send(desktop, update, "damaged.efi", path => File.WriteAllBytes(path, firmware));
            Assert.Equal(Resource.ProblemWithFirmwareUpdate, update.ErrorText);

            // A pack whose manifest lists only a CPX200NB file. The CPX230NWB panel finds nothing
            // for itself and gets NoFirmwareForDevice.
            await Send(desktop, update, "other.efi2", path =>
            {
                using var pack = ZipFile.Open(path, ZipArchiveMode.Create);
                using (var manifest = new StreamWriter(pack.CreateEntry("manifest.json").Open()))
                {
                    manifest.Write("{\"Familes\":[{\"Files\":[{\"IdReferenceKey\":\"CPX200NB\",\"FilePath\":\"cpx200nb.bin\"}]}]}");
                }

                using var file = pack.CreateEntry("cpx200nb.bin").Open();
                file.Write(firmware);
            });
            Assert.Equal(Resource.NoFirmwareForDevice, update.ErrorText);
            // Neither refused attempt marks the update as finished.
            Assert.False(update.IsFinished);
        }

        [Fact]
        public async Task TheMonitorShowsThePanelItsInputsStatesAndTheEventsItReports()
        {
            var desktop = new PanelDesktop(_panel);
            await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            // The zones page is opened first. A wired input named Hall on zone 1 is then added
            // through a NewZoneOrDeviceMessage.
            desktop.LeftMenu<ZonesAndDevicesViewModel>();
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new NewZoneOrDeviceMessage(this, new NewWiredInput { Name = "Hall", ZoneNumber = 1 }));
            var monitor = desktop.RightMenu<ControlPanelViewModel>();
            // The monitor log is written to this CSV path while file logging is on.
            var file = desktop.Start.Answer("monitor.csv");
            ((ControlPanelLogDesktopViewModel)monitor.LogViewModel).IsFileLogging = true;
            monitor.StartConnectionCommand();

            // The last argument is the number shown in the device list: zone 1 is displayed as
            // "2.", so 2 targets Hall.
            _panel.Report(MonitorEventClass.State, (byte)MonitorDeviceState.Violation, 2);
            _panel.Report(MonitorEventClass.Event, 1, 5);
            var log = Mvx.IoCProvider.Resolve<IMonitorService>();
            // Waits for both reports to be counted and for the log to hold at least one event.
            await PanelDesktop.Until(() => monitor.EventsCount == 2 && log.GetLogEvents(e => true).Any());
            // File logging is switched off before the file is read below.
            monitor.StopConnection();
            ((ControlPanelLogDesktopViewModel)monitor.LogViewModel).IsFileLogging = false;

            Assert.Equal((DeviceType.CPX230NWB.EnumDescriptionToString(), Serial.ToString()), (monitor.DeviceType, monitor.SerialNumber));
            // Zone number 1 is shown as "2.", one higher than the stored number.
            Assert.Equal("2. Hall: " + MonitorDeviceState.Violation.EnumDescriptionToString(), Assert.Single(monitor.Devices).Text);
            // Of the two reports, only the event is shown on the log.
            Assert.Equal(Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP, Assert.Single(log.GetLogEvents(e => e.ShowOnLog)).Text);
            // The file holds exactly the events marked SaveToFile, one CSV line each, in log
            // order.
            Assert.Equal(log.GetLogEvents(e => e.SaveToFile).Select(e => e.ToStringCSV()), File.ReadAllLines(file));
        }

        [Fact]
        public async Task ADeviceThePanelHearsAndOneScannedAreAddedToTheConfiguration()
        {
            var desktop = new PanelDesktop(_panel);
            await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            var zones = desktop.LeftMenu<ZonesAndDevicesViewModel>();

            zones.DetectDeviceCommand();
            // Detection puts the panel into listening. Only then does Transmit send the device
            // serial and its counter value 7.
            await PanelDesktop.Until(() => _panel.IsListening);
            _panel.Transmit(0x03000123, 7);
            await PanelDesktop.Until(() => desktop.Shown<DetectWirelessDeviceDialogViewModel>()?.IsDetected == true);
            desktop.Shown<DetectWirelessDeviceDialogViewModel>().AddCommand();
            zones.AddZoneOrDeviceCommand();
            await desktop.Until<AddZoneOrDeviceDialogBaseViewModel>(add =>
            {
                // The second device enters by its scanned serial text instead of radio detection.
                add.ScannedSerialNumber(0x01000456u.WirelessDeviceSerialNumberToString(true));
                var zone = (ComboBoxListItemModel)PanelDesktop.Row(add, Resource.ZoneNumber);
                // Takes the first zone offered, since the add needs a zone.
                zone.SelectedItemObservable = zone.ComboBoxItems.First();
                add.AddCommand();
            });
            // Each dialog's device joins the page once the dialog has closed.
            await PanelDesktop.Until(() =>
            {
                // Pushes the page into the context on each poll until both inputs are present.
                zones.UpdateContext(PanelDesktop.Context.CurrentContext);
                return ((ICpxDevice)PanelDesktop.Context.CurrentContext).WirelessInputs.Count == 2;
            });

            // Listening stops once the detected device is taken.
            Assert.False(_panel.IsListening);
            // The scanned device has counter 0, and the detected one keeps 7. Ordering by serial
            // makes the comparison independent of add order.
            Assert.Equal(new[] { (0x01000456u, 0u), (0x03000123u, 7u) }, ((ICpxDevice)PanelDesktop.Context.CurrentContext).WirelessInputs
                .Select(i => (i.WirelessDevice.SerialNumber, i.WirelessDevice.KeeloqCounter.Sync)).OrderBy(d => d.SerialNumber));
        }

        /// <summary>
        /// Writes the file, chooses it in the file dialog and runs the update until it ends.
        /// </summary>
        private static async Task Send(PanelDesktop desktop, FirmwareUpdateDesktopViewModel update, string fileName, Action<string> write)
        {
            // Answer gives the path that the file dialog will return, and write fills that file
            // before it is chosen.
            write(desktop.Start.Answer(fileName));
            update.GetPathToFileCommand();
            update.UpdateCommand();
            // Returns once the update stops; callers judge the outcome by IsFinished or ErrorText.
            await PanelDesktop.Until(() => !update.InProgress);
        }
    }
}
