/*
 * Checks the event-monitoring pages for three things. The TCP/IP and transmitter pages offer one
 * checkbox per monitorable event of the model. The serial-port test timer events carry the same
 * event types as the off-hook ones. Ticks, an SMS text and an SMS recipient survive both a write
 * and read against a SimulatedPanel and a save and open of a file. The helpers flatten the page
 * trees. CheckBoxes gathers the event checkboxes below the monitoring groups, Events walks event
 * groups and their subgroups recursively, and Rows walks a row and all rows below it, parent
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Services.EventsMonitoringService;
using MvvmCross;
using Panel;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using Xunit;
using static VALNOTEC.Config.Two.Tests.Panel.PanelDesktop;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    [Collection("Mvx")]
    public class MonitoringEventsTests
    {
        private const uint Serial = 0x00C0FFEE;

        private static IEnumerable<CheckableListItemModel> CheckBoxes(GroupListItemModel events)
        {
            // Only monitoring group rows are searched; other rows of the group are ignored.
            return events.Items.OfType<MonitoringGroupListItemModel>().SelectMany(g => g.GetAllCheckBoxes());
        }

        private static IEnumerable<T> Events<T>(IEnumerable<MonitoringEventGroupModel> groups)
        {
            // Recurses into SubGroups, and OfType keeps only events of the requested model type.
            return groups.SelectMany(g => g.MonitoringEvents.OfType<T>().Concat(Events<T>(g.SubGroups)));
        }

        /// <summary>
        /// Each top group of the page is checked exactly while an event below it is ticked.
        /// </summary>
        private static void GroupsShowTheirTicks(GroupListItemModel events)
        {
            // A group must be ticked exactly when at least one checkbox below it is ticked.
            Assert.All(events.Items.OfType<MonitoringGroupListItemModel>(), g => Assert.Equal(g.GetAllCheckBoxes().Any(c => c.CheckedObservable), g.CheckedObservable));
        }

        private static ComboBoxListItemModel TextChoice(SmsSettingsViewModel page)
        {
            // The first combo box among the SMS event rows is the text choice.
            return Rows(page.SmsEventsGroup).OfType<ComboBoxListItemModel>().First();
        }

        private static IEnumerable<ListItemModel> Rows(ListItemModel item)
        {
            // The row comes first, then every row beneath it; a null Items list counts as no
            // children.
            return new[] { item }.Concat((item.Items ?? new List<ListItemModel>()).SelectMany(Rows));
        }

        [Fact]
        public void TheTcpIpMonitoringPageOffersEveryEventTheModelCanMonitor()
        {
            // No panel is needed here, since the configuration is created new rather than read.
            var desktop = new PanelDesktop(null);
            var newConfiguration = desktop.RightMenu<NewConfigurationViewModel>();
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Single(d => d.Type == DeviceType.CPX230NWB));

            var offered = Events<CpxMonitoringEventModel>(Mvx.IoCProvider.Resolve<IEventMonitoringService>().GetEvents(Context.CurrentContext));
            // Only events flagged IsMonitoringEvent should get a checkbox.
            Assert.Equal(offered.Count(e => e.IsMonitoringEvent), CheckBoxes(desktop.LeftMenu<TcpIpMonitoringViewModel>().EventsGroup).Count());
        }

        [Theory]
        [InlineData(DeviceType.EPX400)]
        [InlineData(DeviceType.LX20B)]
        [InlineData(DeviceType.PX200NB)]
        public void TheSerialPortTestTimersTimeoutAndUpdateAreOfferedUnderTheirOwnNames(DeviceType type)
        {
            // Uses a blank device of each model and a directly constructed EventMonitoringService.
            var events = Events<MonitoringEventModelBase>(new EventMonitoringService().GetEvents(DeviceFactory.GetBlankDevice(type))).ToList();
            // Single fails when a name is missing or appears twice, so each name must be unique in
            // the list.
            MonitoringEventType TypeOf(string name) => events.Single(e => e.Name == name).DeviceEvent.EventType;

            // The RS232 test timer events have their own names but the same event types as the
            // off-hook timer events.
            Assert.Equal(TypeOf(Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK), TypeOf(Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__RS232_TEST));
            Assert.Equal(TypeOf(Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK), TypeOf(Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__RS232_TEST));
        }

        [Fact]
        public async Task ChannelTicksAndAnSmsEventsRecipientsAndTextAreSavedOpenedWrittenAndReadBack()
        {
            var desktop = new PanelDesktop(new SimulatedPanel(DeviceType.CPX230NWB, Serial, "0105", "2468"));
            await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            // An event inside a subgroup, whose tick also marks the groups above it.
            var tcpIp = CheckBoxes(desktop.LeftMenu<TcpIpMonitoringViewModel>().EventsGroup).First(c => c.Parent.Parent != null);
            // The last SMS monitoring checkbox.
            var sms = CheckBoxes(desktop.LeftMenu<SmsMonitoringViewModel>().EventsGroup).Last();
            tcpIp.CheckedObservable = sms.CheckedObservable = true;
            var page = desktop.LeftMenu<SmsSettingsViewModel>();
            page.AddSmsMessageCustomCommand();
            // Until waits for the add dialog, then types "Door" into its first row.
            await desktop.Until<AddSmsMessageCustomDialogViewModel>(d => ((TextListItemModel)d.SmsMessageGroup[0]).Value = "Door");
            desktop.Shown<AddSmsMessageCustomDialogViewModel>().AddCommand();
            // Waits until the page holds the new custom text.
            await Until(() => page.SmsMessagesCustom.Count == 1);
            TextChoice(page).SelectedItemObservable = "Door";
            // After "Door" is chosen, ExtraData of the combo holds the events the text applies to;
            // the first one is used.
            var smsEvent = ((IEnumerable<MonitoringEventBase>)TextChoice(page).ExtraData).First();
            page.AddSmsNotificationCommand();
            await desktop.Until<AddSmsNotificationDialogViewModel>(d => ((TextListItemModel)d.PhoneNumberGroup[0]).Value = "+48600100200");
            var dialog = desktop.Shown<AddSmsNotificationDialogViewModel>();
            // In the recipient dialog, ticks the checkbox whose ExtraData equals that SMS event.
            dialog.EventsGroup.SelectMany(Rows).OfType<CheckableListItemModel>().First(c => smsEvent.Equals(c.ExtraData)).Checked = true;
            dialog.AddCommand();
            await Until(() => page.SmsNotifications.Count == 1);
            page.UpdateContext(Context.CurrentContext);
            ((MainViewModel)desktop.Start.Shown[0]).SynchronizeEvents();

            // The same checks run after the panel read and after the file open.
            void ReadBack()
            {
                var tcpIpEvents = desktop.LeftMenu<TcpIpMonitoringViewModel>().EventsGroup;
                // Exactly one TCP/IP tick must remain, on the chosen checkbox.
                Assert.Equal(new[] { tcpIp.Id }, CheckBoxes(tcpIpEvents).Where(c => c.CheckedObservable).Select(c => c.Id));
                GroupsShowTheirTicks(tcpIpEvents);
                Assert.Equal(new[] { sms.Id }, CheckBoxes(desktop.LeftMenu<SmsMonitoringViewModel>().EventsGroup).Where(c => c.CheckedObservable).Select(c => c.Id));
                var settings = desktop.LeftMenu<SmsSettingsViewModel>();
                Assert.Equal("Door", TextChoice(settings).SelectedItem);
                // The recipient must still have the chosen SMS event selected.
                Assert.True(settings.SmsNotifications.Single().EventsState.Selected(smsEvent));
            }

            Assert.True(await ConfigurationJobsTests.Write(desktop));
            Assert.True(await desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand());
            ReadBack();

            // The codes a save asks for of a panel read in its factory state are typed in.
            ((TextListItemModel)Row(desktop.LeftMenu<ControlPanelSettingsViewModel>(), Resource.InstallerCode)).Value = "135792";
            // Each Contact ID number row gets "1234".
            foreach (var number in Rows(desktop.LeftMenu<EventsModifiersViewModel>().ContactIdGroup).OfType<HexTextListItemModel>())
            {
                number.Value = "1234";
            }

            // The save dialog returns this path, and the same path is opened afterwards.
            var path = desktop.Start.Answer("events.emi");
            // Compared with true rather than asserted true, since RenavigateAction's result is not
            // a plain bool.
            Assert.Equal(true, await ((SaveConfigurationDesktopViewModel)Mvx.IoCProvider.Resolve<ISaveConfigurationViewModel>()).RenavigateAction());
            Assert.True(await ((OpenConfigurationDesktopViewModel)Mvx.IoCProvider.Resolve<IOpenConfigurationViewModel>()).LoadConfiguration(path, null, false));
            ReadBack();
        }

        [Fact]
        public async Task ATransmittersTcpIpPageOffersItsEventsAndATickIsWrittenAndReadBack()
        {
            var desktop = new PanelDesktop(new SimulatedPanel(DeviceType.LX3NB, Serial, "0105", "2468"));
            await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468");
            var offered = CheckBoxes(desktop.LeftMenu<TransmitterTcpIpMonitoringViewModel>().EventsGroup).ToList();
            // One checkbox per transmitter event in the device's monitoring groups, subgroups
            // included.
            Assert.Equal(Events<TransmitterMonitoringEventModel>(Context.ObservableDevice.MonitoringEventGroups).Count(), offered.Count);
            // An event inside a subgroup, whose tick also marks the groups above it.
            var ticked = offered.First(c => c.Parent.Parent != null);
            ticked.CheckedObservable = true;
            ((MainViewModel)desktop.Start.Shown[0]).SynchronizeEvents();

            Assert.True(await ConfigurationJobsTests.Write(desktop));
            Assert.True(await desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand());

            var events = desktop.LeftMenu<TransmitterTcpIpMonitoringViewModel>().EventsGroup;
            var readBack = CheckBoxes(events).ToList();
            // The read-back page offers the same checkboxes in the same order.
            Assert.Equal(offered.Select(c => c.Id), readBack.Select(c => c.Id));
            // Only the chosen checkbox is ticked after the read.
            Assert.Equal(new[] { ticked.Id }, readBack.Where(c => c.CheckedObservable).Select(c => c.Id));
            GroupsShowTheirTicks(events);
        }
    }
}
