using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Panel;
using VALNOTEC.Config.Two.Core.ViewModels;
using Xunit;
using static VALNOTEC.Config.Two.Tests.Panel.PanelDesktop;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    [Collection("Mvx")]
    public class ConfigurationJobsTests
    {
        private const uint Serial = 0x00C0FFEE;

        private readonly SimulatedPanel _panel = new SimulatedPanel(DeviceType.CPX230NWB, Serial, "0105", "2468");

        [Fact]
        public async Task ReadingShowsThePanelsConfigurationAndAWrongCodeIsAskedForAgain()
        {
            var desktop = new PanelDesktop(_panel);

            Assert.True(await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "1357", "2468"));

            Assert.Equal(DeviceType.CPX230NWB, Context.CurrentContext.Type);
            Assert.Equal(Serial, Context.CurrentContext.SerialNumber);
            Assert.Equal(DeviceType.CPX230NWB, Context.ObservableDevice.Type);
            Holds(Blank(DeviceType.CPX230NWB), Context.CurrentContext.Config);
        }
    }
}
