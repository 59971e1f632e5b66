using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Monitor;
using Application.Core.Interfaces.SerialPort;
using Application.Core.Models;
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
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    [Collection("Mvx")]
    public class DeviceJobsTests
    {
        private const uint Serial = 0x00C0FFEE;

        private readonly SimulatedPanel _panel = new SimulatedPanel(DeviceType.CPX230NWB, Serial, "0105", "2468");
        [Fact]
        public async Task TheHistoryShowsWhatHappenedOnThePanelAcrossItsSectors()
        {
            var desktop = new PanelDesktop(_panel);
            await ConfigurationJobsTests.ChangeAndWrite(desktop);
            for (var call = 0; call < 3; call++)
            {
                _panel.Report(MonitorEventClass.Event, 1, 5);
            }

            var history = desktop.RightMenu<EventsHistoryViewModelBase>();
            history.StartConnectionCommand();
            await PanelDesktop.Until(() => history.SectorCount > 0 && !history.IsReadingHistory);

            Assert.Equal(2, history.SectorCount);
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
            var update = Mvx.IoCProvider.IoCConstruct<FirmwareUpdate>();

            await update.Send(SimulatedPanel.BuildFirmware("CPX230NWB", 0x00020300, new byte[3000]));

            Assert.True(update.IsFinished);
            Assert.True(await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468"));
            Assert.Equal(0x00020300u, PanelDesktop.Context.CurrentContext.Firmware);
        }

        [Fact]
        public async Task ADamagedFirmwareOrAPackWithoutThePanelsFirmwareIsRefused()
        {
            new PanelDesktop(_panel);
            var update = Mvx.IoCProvider.IoCConstruct<FirmwareUpdate>();
            var firmware = SimulatedPanel.BuildFirmware("CPX230NWB", 0x00020300, new byte[100]);
            firmware[50] ^= 0xFF;

            await update.Send(firmware);
            Assert.Equal(Resource.ProblemWithFirmwareUpdate, update.ErrorText);

            var file = new FirmwarePackFile { IdReferenceKey = "CPX200NB", FilePath = "cpx200nb.bin" };
            await update.Send(null, new FirmwarePack(new FirmwarePackManifest(), new Dictionary<FirmwarePackFile, byte[]> { { file, firmware } }));
            Assert.Equal(Resource.NoFirmwareForDevice, update.ErrorText);
            Assert.False(update.IsFinished);
        }

        [Fact]
        public async Task TheMonitorShowsThePanelItsInputsStatesAndTheEventsItReports()
        {
            var desktop = new PanelDesktop(_panel);
            await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            desktop.LeftMenu<ZonesAndDevicesViewModel>();
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new NewZoneOrDeviceMessage(this, new NewWiredInput { Name = "Hall", ZoneNumber = 1 }));
            var monitor = desktop.RightMenu<ControlPanelViewModel>();
            monitor.StartConnectionCommand();

            _panel.Report(MonitorEventClass.State, (byte)MonitorDeviceState.Violation, 2);
            _panel.Report(MonitorEventClass.Event, 1, 5);
            var log = Mvx.IoCProvider.Resolve<IMonitorService>();
            await PanelDesktop.Until(() => monitor.EventsCount == 2 && log.GetLogEvents(e => true).Any());
            monitor.StopConnection();

            Assert.Equal((DeviceType.CPX230NWB.EnumDescriptionToString(), Serial.ToString()), (monitor.DeviceType, monitor.SerialNumber));
            Assert.Equal("2. Hall: " + MonitorDeviceState.Violation.EnumDescriptionToString(), Assert.Single(monitor.Devices).Text);
            Assert.Equal(Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP, Assert.Single(log.GetLogEvents(e => e.ShowOnLog)).Text);
        }

        [Fact]
        public async Task ADeviceThePanelHearsAndOneScannedAreAddedToTheConfiguration()
        {
            var desktop = new PanelDesktop(_panel);
            await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            var zones = desktop.LeftMenu<ZonesAndDevicesViewModel>();

            zones.DetectDeviceCommand();
            await PanelDesktop.Until(() => _panel.IsListening);
            _panel.Transmit(0x03000123, 7);
            await PanelDesktop.Until(() => desktop.Shown<DetectWirelessDeviceDialogViewModel>()?.IsDetected == true);
            desktop.Shown<DetectWirelessDeviceDialogViewModel>().AddCommand();
            zones.AddZoneOrDeviceCommand();
            await desktop.Until<AddZoneOrDeviceDialogBaseViewModel>(add =>
            {
                add.ScannedSerialNumber(0x01000456u.WirelessDeviceSerialNumberToString());
                var zone = (ComboBoxListItemModel)PanelDesktop.Row(add, Resource.ZoneNumber);
                zone.SelectedItemObservable = zone.ComboBoxItems.First();
                add.AddCommand();
            });
            zones.UpdateContext(PanelDesktop.Context.CurrentContext);

            Assert.False(_panel.IsListening);
            Assert.Equal(new[] { (0x01000456u, 0u), (0x03000123u, 7u) }, ((ICpxDevice)PanelDesktop.Context.CurrentContext).WirelessInputs
                .Select(i => (i.WirelessDevice.SerialNumber, i.WirelessDevice.KeeloqCounter.Sync)).OrderBy(d => d.SerialNumber));
        }

        /// <summary>
        /// The firmware update as the desktop view model runs it.
        /// </summary>
        private class FirmwareUpdate : FirmwareUpdateBaseViewModel
        {
            public FirmwareUpdate(IAppConfigurationService appConfigurationService, IFirmwareService firmwareService, ISerialPortChecker serialPortChecker)
                : base(appConfigurationService, firmwareService, serialPortChecker)
            {
            }

            public Task Send(byte[] firmware, FirmwarePack firmwarePack = null)
            {
                UpdateSteps();
                return Update(firmware, firmwarePack);
            }
        }
    }
}
