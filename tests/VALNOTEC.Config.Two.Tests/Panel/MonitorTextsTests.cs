/*
 * Checks the monitor's texts for a wired input named Hall stored as zone 0. Before any report it
 * is listed as "1. Hall: No information". After a NoViolation state report addressed to display
 * number 1, the last event reads "State" and the device line reads "1. Hall: No violation".
 */
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitor;
using Application.Core.Models.NewZoneOrDevice;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Panel;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.ViewModels;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    [Collection("Mvx")]
    public class MonitorTextsTests
    {
        [Fact]
        public async Task TheMonitorShowsTheEventsCategoryAndTheZonesStateAsText()
        {
            var panel = new SimulatedPanel(DeviceType.CPX230NWB, 0x00C0FFEE, "0105", "2468");
            var desktop = new PanelDesktop(panel);
            await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            desktop.LeftMenu<ZonesAndDevicesViewModel>();
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new NewZoneOrDeviceMessage(this, new NewWiredInput { Name = "Hall", ZoneNumber = 0 }));
            var monitor = desktop.RightMenu<ControlPanelViewModel>();
            monitor.StartConnectionCommand();
            // Zone 0 is displayed as "1.", and the state text stays "No information" until a
            // report arrives.
            Assert.Equal("1. Hall: No information", Assert.Single(monitor.Devices).Text);

            // 1 is the displayed number of Hall.
            panel.Report(MonitorEventClass.State, (byte)MonitorDeviceState.NoViolation, 1);
            await PanelDesktop.Until(() => monitor.EventsCount == 1);
            monitor.StopConnection();

            Assert.Equal(("State", "1. Hall: No violation"), (monitor.LastEventText, Assert.Single(monitor.Devices).Text));
        }
    }
}
