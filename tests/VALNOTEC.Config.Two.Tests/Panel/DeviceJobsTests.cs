using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitor;
using Application.Core.Resources;
using Panel;
using VALNOTEC.Config.Two.Core.ViewModels;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    [Collection("Mvx")]
    public class DeviceJobsTests
    {
        private readonly SimulatedPanel _panel = new SimulatedPanel(DeviceType.CPX230NWB, 0x00C0FFEE, "0105", "2468");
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
    }
}
