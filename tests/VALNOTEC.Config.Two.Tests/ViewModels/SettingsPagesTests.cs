/*
 * Each test opens a new configuration for one device model and takes one of its settings pages
 * from the left menu. It finds rows by their displayed text, sets their values, and calls
 * UpdateContext to write them into the current context. It then reads the parameters back from the
 * memory map. Open must run first in every test, because Page and the tests use the _start and
 * _menu fields it sets. Context and Messenger resolve from the container on every access, so they
 * follow whatever the newest DesktopStart has registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
using Application.Core.Domain.Monitoring;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Models.NewZoneOrDevice;
using Application.Core.Resources;
using Application.Core.Services;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.Factories;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.ViewModels
{
    [Collection("Mvx")]
    public class SettingsPagesTests
    {
        [Fact]
        public void AControlPanelSettingEditedOnItsPageIsWrittenIntoTheConfiguration()
        {
            var page = Open<ControlPanelSettingsViewModel>(DeviceType.CPX230NWB);
            // The PIN row's text is the template with "{0}" set to 1, which gives the row for SIM
            // card 1.
            var pin = (TextListItemModel)Row(page, Resource.SimCardPinTemplate.Replace("{0}", "1"));

            pin.Value = "4321";
            // Nothing reaches the configuration until UpdateContext copies the page's rows into
            // it; Param reads the result back.
            page.UpdateContext(Context.CurrentContext);

            Assert.Equal("4321", Param<CpxSim1CardPin>().Value);
        }

        [Fact]
        public void AnUntickedTestOfTheInactiveSimCardIsWrittenAsZeroAndNotAsTheSliderHours()
        {
            var page = Open<ControlPanelSettingsViewModel>(DeviceType.CPX230NWB);

            ((CheckableListItemModel)Row(page, Resource.TestInactiveSimCard)).CheckedObservable = false;
            // The unticked box must be written as 0 and not as the hours the page holds elsewhere.
            page.UpdateContext(Context.CurrentContext);

            // The page ticks the box again on load for any stored hours.
            Assert.Equal(0u, Param<CpxTestInactiveSimCard>().Value);
        }

        [Fact]
        public void ATransmitterServiceCodeIsWrittenOnlyWhenItKeepsTheCodeRule()
        {
            var page = Open<TransmitterSettingsViewModel>(DeviceType.LX30B);
            var serviceCode = (TextListItemModel)Row(page, Resource.ServiceCode);

            serviceCode.Value = "246813";
            page.UpdateContext(Context.CurrentContext);
            Assert.Equal("246813", Param<TransmitterServiceCode>().Value);

            // The second value contains a letter, and the assertion shows the earlier code stays
            // in the parameter.
            serviceCode.Value = "24a8";
            page.UpdateContext(Context.CurrentContext);
            Assert.Equal("246813", Param<TransmitterServiceCode>().Value);
        }

        [Fact]
        public void AZoneAddedAndEditedOnTheDevicesPageIsWrittenAndTheFreeLinesAreDisabled()
        {
            var page = Open<ZonesAndDevicesViewModel>(DeviceType.CPX230NWB);
            // Publishing the message is how a new wired input reaches the page; ZoneNumber 2 is
            // also the index the parameters are read at below.
            Messenger.Publish(new NewZoneOrDeviceMessage(this, new NewWiredInput { Name = "Hall", ZoneNumber = 2 }));
            var zone = page.ZonesAndDevicesViewModelsSortedAndFiltered.OfType<WiredInputViewModel>().Single();

            ((TextListItemModel)Row(zone, Resource.Name)).ObservableValue = "Garage";
            ((ComboBoxListItemModel)Row(zone, Resource.Mode)).SelectedItemObservable = InputMode.NC;
            page.UpdateContext(Context.CurrentContext);

            Assert.Equal("Garage", Param<CpxInputName>(2).Value);
            Assert.Equal(InputMode.NC, Param<CpxInputMode>(2).Mode);
            Assert.False(Param<CpxInputOptions>(2).IsDisabled);
            Assert.True(Param<CpxInputOptions>(3).IsDisabled);
        }

        [Fact]
        public void APartitionNameEditedOnItsPageIsWrittenIntoTheConfiguration()
        {
            var page = Open<PartitionsViewModel>(DeviceType.CPX230NWB);
            // The partition's own Id is used as the parameter index, so the name is checked on the
            // matching partition.
            var partition = page.PartitionViewModels.Last();

            ((TextListItemModel)Row(partition, Resource.Name)).ObservableValue = "Ground floor";
            page.UpdateContext(Context.CurrentContext);

            Assert.Equal("Ground floor", Param<CpxPartitionName>(partition.Partition.Id).Value);
        }

        [Fact]
        public void AnAddedUserIsWrittenWithItsNameAndCodeOnlyWhileTheCodeKeepsTheRule()
        {
            var page = Open<UsersViewModel>(DeviceType.CPX230NWB);
            page.AddUserCommand();
            var user = page.UserViewModels.Single();
            // A code of all 5s exactly as long as the length Open set; for a stored length of 4
            // that is "5555".
            var code = new string('5', Context.ObservableDevice.AccessCodeLength);

            ((TextListItemModel)Row(user, Resource.Name)).ObservableValue = "Anna";
            ((TextListItemModel)Row(user, Resource.AccessCode)).ObservableValue = code;
            page.UpdateContext(Context.CurrentContext);
            // The written user is found by the same Id the view model holds.
            var written = ((ICpxDevice)Context.CurrentContext).Users.Single(u => u.Id == user.User.Id);
            Assert.Equal("Anna", written.Name);
            Assert.Equal(code, written.Code);

            ((TextListItemModel)Row(user, Resource.AccessCode)).ObservableValue = "5a";
            page.UpdateContext(Context.CurrentContext);
            // After a code with a letter, the user is written with no entry at all, so the earlier
            // valid entry is gone too.
            Assert.DoesNotContain(((ICpxDevice)Context.CurrentContext).Users, u => u.Id == user.User.Id);
        }

        [Fact]
        public void AUserCodeThatBreaksTheRuleStopsTheSaveAndIsPointedTo()
        {
            var page = Open<UsersViewModel>(DeviceType.CPX230NWB);
            page.AddUserCommand();
            var user = page.UserViewModels.Single();
            var code = (TextListItemModel)Row(user, Resource.AccessCode);

            code.ObservableValue = "5a";

            // The check that writing and saving run first; it asks every page through the messenger.
            Assert.False(ValidatorAssistant.ValidateFields(page, Messenger, Mvx.IoCProvider.Resolve<IMvxNavigationService>()));
            // The validator records the code row as the wrong field and the user view model that
            // owns it as the wrong model.
            Assert.Same(code, ValidatorAssistant.FirstWrongField);
            Assert.Same(user, ValidatorAssistant.FirstWrongModel);
        }

        [Fact]
        public void ASelectedCellularChannelWritesItsApnAndItsServerOnlyWithAValidPort()
        {
            var page = Open<CellularNetworkViewModel>(DeviceType.CPX230NWB);
            // The cellular page has rows to edit only after the channel is ticked on the channels
            // page and saved. The page must then be marked shown and appear, so the ticking and
            // saving come first.
            var channels = Page<ConnectionChannelsViewModel>();
            channels.ViewAppearing();
            ((CheckableListItemModel)Row(channels, Resource.CellularNetwork)).CheckedObservable = true;
            channels.SaveCommand();
            page.IsShown = true;
            page.ViewAppearing();
            var address = (TextListItemModel)Row(page, Resource.Address);
            var port = (TextListItemModel)Row(page, Resource.Port);

            ((TextListItemModel)Row(page, Resource.APN)).ObservableValue = "internet.example";
            address.ObservableValue = "10.0.0.7";
            port.ObservableValue = "8080";
            page.UpdateContext(Context.CurrentContext);
            Assert.Equal("internet.example", Param<CpxPrimaryNameApn>().Value);
            Assert.Equal("10.0.0.7", Param<CpxCellularNetworkPrimaryServerAddress>().Value);
            Assert.Equal("8080", Param<CpxCellularNetworkPrimaryServerPortNumber>().Value);

            address.ObservableValue = "10.0.0.8";
            // 70000 is above 65535, the largest TCP port. Both address and port keep their earlier
            // values, so a new address is not written alongside a port that fails.
            port.ObservableValue = "70000";
            page.UpdateContext(Context.CurrentContext);
            Assert.Equal("10.0.0.7", Param<CpxCellularNetworkPrimaryServerAddress>().Value);
            Assert.Equal("8080", Param<CpxCellularNetworkPrimaryServerPortNumber>().Value);
        }

        [Fact]
        public void AnUntickedEthernetBackupServerIsWrittenWithAnEmptyAddress()
        {
            var page = Open<EthernetViewModel>(DeviceType.CPX300W);
            var channels = Page<ConnectionChannelsViewModel>();
            channels.ViewAppearing();
            ((CheckableListItemModel)Row(channels, Resource.Ethernet)).CheckedObservable = true;
            channels.SaveCommand();
            page.IsShown = true;
            page.ViewAppearing();
            var backup = (CheckableListItemModel)Row(page, Resource.BackupServer);

            backup.CheckedObservable = true;
            ((TextListItemModel)backup.Items[0]).ObservableValue = "10.0.0.9";
            page.UpdateContext(Context.CurrentContext);
            Assert.Equal("10.0.0.9", Param<CpxEthernetBackupServerAddress>().Value);

            // The page ticks the backup server again on load for any stored address.
            backup.CheckedObservable = false;
            page.UpdateContext(Context.CurrentContext);
            Assert.Equal("", Param<CpxEthernetBackupServerAddress>().Value);
        }

        [Fact]
        public async Task ACellularChannelTurnedOnOnThePanelsPagesIsStillOnWhenTheSavedFileIsOpened()
        {
            var page = Open<CellularNetworkViewModel>(DeviceType.CPX230NWB);
            var channels = Page<ConnectionChannelsViewModel>();
            channels.ViewAppearing();
            ((CheckableListItemModel)Row(channels, Resource.CellularNetwork)).CheckedObservable = true;
            channels.SaveCommand();
            page.IsShown = true;
            page.ViewAppearing();
            ((TextListItemModel)Row(page, Resource.Address)).ObservableValue = "10.0.0.7";
            ((TextListItemModel)Row(page, Resource.Port)).ObservableValue = "8080";
            page.UpdateContext(Context.CurrentContext);
            // The channels page is written too, so the channel's on state is in the context that
            // is saved.
            channels.UpdateContext(Context.CurrentContext);

            var configurationService = Mvx.IoCProvider.Resolve<IConfigurationService>();
            // The file context becomes a clone of the current device, and the content built from
            // it is loaded back, so the assertions check a save-and-open round trip.
            Context.FileContext = Mvx.IoCProvider.Resolve<IDeviceService>().GetDeviceClone(Context.CurrentContext);
            Assert.True(await configurationService.LoadConfiguration(configurationService.GetFileContent(true), true, null, false));

            // Exactly one cellular channel must be present after loading, and it must hold the
            // server entered before saving.
            var channel = (CellularNetworkChannel)Assert.Single(Context.CurrentContext.ChannelTypes, c => c.Type == ChannelType.CellularNetwork);
            Assert.Equal(("10.0.0.7", "8080"), (channel.PrimaryServer.Address, channel.PrimaryServer.Port));
            // Appearing again rebuilds the rows from the loaded context, so the tick shown comes
            // from the file and not from the earlier edit.
            channels.ViewAppearing();
            Assert.True(((CheckableListItemModel)Row(channels, Resource.CellularNetwork)).Checked);
        }

        [Fact]
        public void SmsOptionsTickedOnThePanelsSmsPageAreWrittenIntoTheConfiguration()
        {
            var page = Open<SmsSettingsViewModel>(DeviceType.CPX230NWB);

            ((CheckableListItemModel)Row(page, Resource.CallBeforeSendingSms)).CheckedObservable = true;
            ((CheckableListItemModel)Row(page, Resource.RemoveUnsentSmsOnDisarming)).CheckedObservable = true;
            page.UpdateContext(Context.CurrentContext);

            // Each box maps to a flag in a different parameter: calling before an SMS to
            // ClipEnabled, and removing unsent SMS on disarming to FlushSmsFifoOnDisarm.
            Assert.True(Param<CpxUsersSmsSmartPhone>().ClipEnabled);
            Assert.True(Param<CpxGlobalOptions>().FlushSmsFifoOnDisarm);
        }

        [Fact]
        public void ATransmitterLineAddedAsAnInputIsWrittenWithItsMode()
        {
            var page = Open<InputsOutputsDynamicViewModel>(DeviceType.LX30B);
            page.AddInputOutputCommand();
            var dialog = _start.Shown.OfType<AddLineBidirectionalDialogViewModel>().Single();
            ((ComboBoxListItemModel)Row(dialog, Resource.OrderNumber)).SelectedItemObservable = 3;
            dialog.AddCommand();
            var line = page.InputsOutputsViewModels.OfType<WiredInputOutputTransmitterViewModel>().Single();

            ((ComboBoxListItemModel)Row(line.WiredInputViewModel, Resource.Mode)).SelectedItemObservable = InputMode.NC;
            page.UpdateContext(Context.CurrentContext);

            // The line picked as order number 3 is checked at index 2 in the configured and output
            // bit sets but at index 3 in the input-mode bits. Index 1 must stay unconfigured, so
            // only the chosen line is written.
            Assert.True(Param<TransmitterLineIsConfigured>().Get(2));
            Assert.False(Param<TransmitterLineIsOutput>().Get(2));
            Assert.True(Param<TransmitterNOInput>().Get(3));
            Assert.False(Param<TransmitterLineIsConfigured>().Get(1));
        }

        [Fact]
        public void AnActivationConditionTickedOnATransmitterOutputIsWrittenIntoTheConfiguration()
        {
            var page = Open<InputsOutputsTransmitterViewModel>(DeviceType.EPX400);
            var output = page.InputsOutputsViewModels.OfType<WiredOutputTransmitterViewModel>().First();

            ((CheckableListItemModel)Row(output, Resource.QsActivationEhternetLoss)).CheckedObservable = true;
            page.UpdateContext(Context.CurrentContext);

            // The watchdog parameter is indexed by the Ethernet watchdog type, and its output bit
            // by the output's Id.
            Assert.True(Param<TransmitterWatchdogOptionsParam>((int)WatchdogType.Ethernet).GetActivateOutput((ushort)output.Output.Id));
        }

        [Fact]
        public void TheTransmitterSmsPageOffersStatusMessagesOnlyForTheLinesInUseUnderTheirNames()
        {
            var page = Open<SmsSettingsTransmitterViewModel>(DeviceType.LX30B);
            // The line is added on the separate lines page, then the SMS page appears again so it
            // rebuilds its choices from the lines now in use.
            var lines = Page<InputsOutputsDynamicViewModel>();
            lines.AddInputOutputCommand();
            var dialog = _start.Shown.OfType<AddLineBidirectionalDialogViewModel>().Single();
            ((ComboBoxListItemModel)Row(dialog, Resource.OrderNumber)).SelectedItemObservable = 3;
            dialog.AddCommand();

            page.ViewAppearing();

            // All walks the status-message group with its nested rows; only choices tied to input
            // or output events are kept.
            var lineChoices = All(new[] { page.StatusMessagesGroup })
                .Where(c => c.ExtraData is TransmitterMonitoringEventModel e && (e.MonitoringGroupType == MonitoringGroupType.Input || e.MonitoringGroupType == MonitoringGroupType.Output));
            Assert.Equal(new[] { $"{Resource.MonitorEventEvent_INPUT_ON}: 3", $"{Resource.MonitorEventEvent_INPUT_OFF}: 3" },
                lineChoices.Where(c => c.IsVisible).Select(c => c.Text));
        }

        private static IDataContext Context => Mvx.IoCProvider.Resolve<IDataContext>();

        private static IMvxMessenger Messenger => Mvx.IoCProvider.Resolve<IMvxMessenger>();

        /// <summary>
        /// Set by Open. Other tests read it to find dialogs that were shown while a test ran.
        /// </summary>
        private DesktopStart _start;
        /// <summary>
        /// The left menu items built while the configuration is prepared; Page searches their
        /// content.
        /// </summary>
        private ICollection<MenuItemBaseModel> _menu;

        /// <summary>
        /// Reads a single parameter of type T from the current configuration through the memory map
        /// service.
        /// </summary>
        private static T Param<T>()
            where T : Param
        {
            return Mvx.IoCProvider.Resolve<IMemoryMapService>().GetParam<T>(Context.CurrentContext.Config);
        }

        /// <summary>
        /// Reads the instance at index of a parameter that repeats, such as per-zone or
        /// per-partition values.
        /// </summary>
        private static T Param<T>(int index)
            where T : Param
        {
            return Mvx.IoCProvider.Resolve<IMemoryMapService>().GetParam<T>(Context.CurrentContext.Config, index);
        }

        /// <summary>
        /// Creates the model's new configuration; while it is prepared the access code length is
        /// set and the left menu is built as MainViewModel does, and its pages then load the
        /// configuration, which must load whole. Gives the page of type T.
        /// </summary>
        private T Open<T>(DeviceType type)
        {
            // A fresh DesktopStart per test gives each test its own app setup, so no state carries
            // over from earlier tests.
            _start = new DesktopStart(ConnectionType.OsmServer);
            var configurationService = Mvx.IoCProvider.Resolve<IConfigurationService>();
            // Set by the fully-initialized message; it shows the whole load ran during the
            // synchronous NewConfigurationCommand call.
            var loaded = false;
            // Strong references keep these lambdas alive while subscribed, because nothing else
            // holds them.
            var tokens = new[]
            {
                Messenger.Subscribe<PrepareApplicationToNewConfigurationMessage>(m =>
                {
                    var codeLength = Param<CpxUserCodeLength>().Value;
                    // The code length is clamped to 4–7 when the model supports a set length, so a
                    // stored 9 gives 7 and a stored 2 gives 4. Without that support it is always
                    // 7.
                    Context.ObservableDevice.AccessCodeLength = Context.ObservableDevice.Support.AccessCodeLength ? Math.Clamp((int)codeLength, 4, 7) : 7;
                    _menu = Context.CurrentContext.GetLeftMenuItems();
                    configurationService.DonePreparations += 1;
                }, MvxReference.Strong),
                Messenger.Subscribe<ConfigurationFullyInitializedMessage>(m => loaded = true, MvxReference.Strong)
            };

            var newConfiguration = Mvx.IoCProvider.IoCConstruct<NewConfigurationViewModel>();
            // Panels and transmitters are searched together; Single throws unless exactly one
            // model has the requested type.
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Concat(newConfiguration.Transmitters).Single(d => d.Type == type));
            // Disposing unsubscribes both handlers, so later messages in the test cannot rebuild
            // _menu or touch the loaded flag.
            foreach (var token in tokens)
            {
                token.Dispose();
            }

            Assert.True(loaded);
            Assert.Equal(type, Context.CurrentContext.Type);
            return Page<T>();
        }

        private T Page<T>()
        {
            // Throws unless exactly one menu item's content is of type T.
            return _menu.Select(m => m.Content).OfType<T>().Single();
        }

        /// <summary>
        /// The row of the given text among the groups the page shows.
        /// </summary>
        internal static ListItemModel Row(object page, string text)
        {
            // Groups are the page's public properties typed as ListItemModel or a subclass;
            // properties that are null are skipped.
            var groups = page.GetType().GetProperties().Where(p => typeof(ListItemModel).IsAssignableFrom(p.PropertyType))
                .Select(p => (ListItemModel)p.GetValue(page)).Where(g => g != null);
            // The match must be exact. Among duplicates the first in depth-first order wins, and
            // First throws when no row has the text.
            return All(groups).First(i => i.Text == text);
        }

        /// <summary>
        /// Yields depth-first with each item before its descendants: first its Items, then, for a
        /// group, its SubGroups. A null list counts as empty.
        /// </summary>
        private static IEnumerable<ListItemModel> All(IEnumerable<ListItemModel> items)
        {
            foreach (var item in items)
            {
                yield return item;
                var children = (item.Items ?? new List<ListItemModel>()).Concat((item as GroupListItemModel)?.SubGroups ?? new List<ListItemModel>());
                foreach (var child in All(children))
                {
                    yield return child;
                }
            }
        }
    }
}
