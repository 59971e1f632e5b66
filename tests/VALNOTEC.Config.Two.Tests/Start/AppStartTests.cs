/*
 * Checks what the desktop program shows when it starts, and how creating a new configuration from
 * the start view builds the left menu of the chosen model. DesktopStart records the shown views in
 * order: the main view first, then the start view. Later tests find pages in main.LeftMenuTabs.
 * The theory lists the exact page types, in order, that each model must get. The last test shows
 * that the transmitter's SMS channel page follows both its SMS mode and the monitoring protocol
 * chosen in its settings.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using MvvmCross;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Tests.ViewModels;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Start
{
    [Collection("Mvx")]
    public class AppStartTests
    {
        [Fact]
        public async Task TheAppStartShowsTheMainViewWithItsRightMenuAndThenTheStartView()
        {
            var desktop = new DesktopStart();

            await desktop.Start();

            var main = Assert.IsType<MainViewModel>(desktop.Shown[0]);
            Assert.IsType<StartViewModel>(desktop.Shown[1]);
            Assert.True(main.InStartView);
            // Until a configuration exists, the right menu is the device menu itself, and not a
            // copy of it.
            Assert.Same(main.RightMenuModelsDevice, main.RightMenuTabs);
            Assert.Contains(main.RightMenuModelsDevice, m => m.Content is NewConfigurationViewModel);
            Assert.Contains(main.RightMenuModelsDevice, m => m.Content is ReadConfigurationViewModel);
            // The start menu's icons must appear in exactly this order.
            Assert.Equal(new[] { "Monitor", "IconHistoryWithoutShield", "IconFirmwareWithoutShield", "Reload", "SwapVertical", "Settings", "HelpCircleOutline" },
                main.RightMenuModelsStart.OfType<MenuItemModel>().Select(m => m.IconName));
        }

        [Theory]
        [InlineData(DeviceType.CPX230NWB, new[]
        {
            typeof(SummaryViewModel), typeof(ControlPanelSettingsViewModel), typeof(PartitionsViewModel), typeof(ZonesAndDevicesViewModel),
            typeof(UsersViewModel), typeof(SmsSettingsViewModel), typeof(TcpIpMonitoringViewModel), typeof(SmsMonitoringViewModel),
            typeof(EventsModifiersViewModel), typeof(ConnectionChannelsViewModel)
        })]
        [InlineData(DeviceType.EPX400, new[]
        {
            typeof(SummaryTransmitterViewModel), typeof(TransmitterSettingsViewModel), typeof(PartitionsTransmitterViewModel),
            typeof(InputsOutputsTransmitterViewModel), typeof(SmsSettingsTransmitterViewModel), typeof(Rs232ViewModel), typeof(PhoneLineViewModel),
            typeof(TransmitterTcpIpMonitoringViewModel), typeof(TransmitterSmsMonitoringViewModel), typeof(MonitoringAdvancedViewModel),
            typeof(ConnectionChannelsTransmitterViewModel)
        })]
        // A blank configuration turns no connection channel on, so the menu shows no channel page.
        public async Task ANewConfigurationFromTheStartScreenBuildsTheLeftMenuOfTheChosenModelAndOpensItsSummary(DeviceType type, Type[] pages)
        {
            var desktop = new DesktopStart(ConnectionType.OsmServer);
            await desktop.Start();
            var main = (MainViewModel)desktop.Shown[0];
            var start = (StartViewModel)desktop.Shown[1];

            // The start view's button for a new configuration shows the NewConfigurationViewModel
            // as the last view.
            start.StartButtonCommand(start.StartButtons.First(b => b.RightMenuModel == typeof(NewConfigurationViewModel)));
            var newConfiguration = Assert.IsType<NewConfigurationViewModel>(desktop.Shown.Last());
            var model = newConfiguration.ControlPanels.Concat(newConfiguration.Transmitters).Single(d => d.Type == type);
            newConfiguration.NewConfigurationCommand(model);

            var context = Mvx.IoCProvider.Resolve<IDataContext>();
            // Both the current context and the observed device take on the chosen model.
            Assert.Equal(type, context.CurrentContext.Type);
            Assert.Equal(type, context.ObservableDevice.Type);
            Assert.False(main.InStartView);
            // Tabs without content are left out, and the page types must match the expected list
            // exactly and in order.
            Assert.Equal(pages, main.LeftMenuTabs.Where(t => t.Content != null).Select(t => t.Content.GetType()));
            // The first page with content is selected, becomes the main tab and is the last view
            // shown, and the new configuration view is gone from the shown views.
            var summary = Assert.IsType<MenuItemModel>(main.LeftMenuSelectedItem);
            Assert.Same(main.LeftMenuTabs.First(t => t.Content != null), summary);
            Assert.Same(summary, main.MainTab);
            Assert.Same(summary.Content, desktop.Shown.Last());
            Assert.DoesNotContain(newConfiguration, desktop.Shown);
        }

        [Fact]
        public async Task ChangingATransmittersMonitoringProtocolHidesAndShowsItsSmsChannelPage()
        {
            var desktop = new DesktopStart(ConnectionType.OsmServer);
            await desktop.Start();
            var main = (MainViewModel)desktop.Shown[0];
            var newConfiguration = Mvx.IoCProvider.IoCConstruct<NewConfigurationViewModel>();
            newConfiguration.NewConfigurationCommand(newConfiguration.Transmitters.Single(d => d.Type == DeviceType.EPX400));
            var channels = main.LeftMenuTabs.Select(t => t.Content).OfType<ConnectionChannelsTransmitterViewModel>().Single();
            // The page reads the configuration when it appears. SMS mode is then ticked and saved,
            // so the SMS channel page exists before the protocol changes.
            channels.ViewAppearing();
            ((CheckableListItemModel)SettingsPagesTests.Row(channels, Resource.SmsMode)).CheckedObservable = true;
            channels.SaveCommand();
            var settings = main.LeftMenuTabs.Select(t => t.Content).OfType<TransmitterSettingsViewModel>().Single();
            var protocol = (ComboBoxListItemModel)SettingsPagesTests.Row(settings, Resource.Protocol);
            Assert.Contains(main.LeftMenuTabs, t => t.Type == MenuItemType.SmsConnectionSettings);

            // Choosing SIA DC-09 removes the SMS channel page.
            protocol.SelectedItemObservable = MonitoringStationProtocolType.SiaIpDc09;
            Assert.DoesNotContain(main.LeftMenuTabs, t => t.Type == MenuItemType.SmsConnectionSettings);

            protocol.SelectedItemObservable = MonitoringStationProtocolType.ValnotecOsm;
            // Switching back adds the page exactly once, not a second copy.
            Assert.Single(main.LeftMenuTabs, t => t.Type == MenuItemType.SmsConnectionSettings);
        }
    }
}
