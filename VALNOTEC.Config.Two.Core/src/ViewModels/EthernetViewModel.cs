/*
 * Presents the device's Ethernet channel settings as grouped list items and moves them between
 * those items and the device memory map. The constructor builds every item, nests them into four
 * top-level groups and wires change actions that toggle visibility and copy server addresses and
 * ports into the current EthernetChannel. Messenger subscriptions drive the rest: a new
 * configuration loads values from the current context's Config, a validate request reports invalid
 * fields, a search request collects matching items, and a clear request blanks the channel's
 * entries. UpdateContext writes the edited values back to a device's Config. Search, Validate and
 * UpdateContext act only while IsShown is true.
 */
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.ConfigurationMessages;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross.Plugin.Messenger;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Ethernet view model.
    /// </summary>
    public class EthernetViewModel : BaseViewModel, IConnectionChannel, IContextUpdater
    {
        /// <summary>
        /// Backing field for the top-level group that holds the IP type combo box, which in turn
        /// holds the static address fields.
        /// </summary>
        private GroupListItemModel _networkParametersGroup;

        /// <summary>
        /// Gets or sets the network parameters group.
        /// </summary>
        /// <value>The network parameters group.</value>
        public GroupListItemModel NetworkParametersGroup
        {
            get => _networkParametersGroup;
            // SetProperty stores the value and raises the change notification, so a bound view
            // picks up a replaced group.
            set => SetProperty(ref _networkParametersGroup, value);
        }

        private GroupListItemModel _serversGroup;

        /// <summary>
        /// Gets or sets the servers group.
        /// </summary>
        /// <value>The servers group.</value>
        public GroupListItemModel ServersGroup
        {
            get => _serversGroup;
            set => SetProperty(ref _serversGroup, value);
        }

        private GroupListItemModel _connectionGroup;

        /// <summary>
        /// Gets or sets the connection settings group.
        /// </summary>
        /// <value>The connection settings group.</value>
        public GroupListItemModel ConnectionGroup
        {
            get => _connectionGroup;
            set => SetProperty(ref _connectionGroup, value);
        }

        private GroupListItemModel _communicationStabilityGroup;

        /// <summary>
        /// Gets or sets the communication stability group.
        /// </summary>
        /// <value>The communication stability group.</value>
        public GroupListItemModel CommunicationStabilityGroup
        {
            get => _communicationStabilityGroup;
            set => SetProperty(ref _communicationStabilityGroup, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is shown.
        /// </summary>
        /// <value><c>true</c> if this instance is shown; otherwise, <c>false</c>.</value>
        public bool IsShown { get; set; }

        /// <summary>
        /// Header over the primary server address and port; InitializeGroups nests those two items
        /// under it.
        /// </summary>
        private readonly HeaderListItemModel _primaryServerGroup;

        private readonly TextListItemModel _primaryServerAddress;

        private readonly TextNumericPortListItemModel _primaryServerPortNumber;

        /// <summary>
        /// Its Checked state is the single switch for every backup-server item: the change action
        /// shows or hides them all and copies the state into the channel's BackupServer.IsActive.
        /// </summary>
        private readonly CheckableListItemModel _backupServerGroup;

        private readonly TextListItemModel _backupServerAddress;

        private readonly TextNumericPortListItemModel _backupServerPortNumber;

        /// <summary>
        /// Holds an IpType selection whose IsDhcp result decides whether the five static network
        /// fields are shown and whether UpdateContext writes them or blanks them.
        /// </summary>
        private readonly ComboBoxListItemModel _networkParameterIP;

        private readonly TextListItemModel _networkParameterAddress;

        private readonly TextListItemModel _networkParameterMask;

        private readonly TextListItemModel _networkParameterGate;

        private readonly TextListItemModel _networkParameterDns1;

        private readonly TextListItemModel _networkParameterDns2;

        /// <summary>
        /// Period of test events, chosen from preset elements or typed as a custom value in
        /// seconds.
        /// </summary>
        private readonly ComboBoxTimeItemModel _testEventsPeriod;

        private readonly HeaderListItemModel _connectionPrimaryServerGroup;

        private readonly ComboBoxTimeItemModel _primaryIntervalBetweenSubsequentConnectionAttempts;

        private readonly SliderListItemModel _primaryNumberOfConnectionAttempts;

        private readonly CheckableListItemModel _primaryAlwaysTryToConnectToPrimaryServer;

        private readonly HeaderListItemModel _connectionBackupServerGroup;

        private readonly ComboBoxTimeItemModel _backupIntervalBetweenSubsequentConnectionAttempts;

        private readonly SliderListItemModel _backupNumberOfConnectionAttempts;

        private readonly ComboBoxTimeItemModel _backupDisconnectAfter;

        /// <summary>
        /// The watchdog on/off item; it holds the inactivity time and the device reset option as
        /// its children.
        /// </summary>
        private readonly CheckableListItemModel _isWatchdog;

        /// <summary>
        /// Uses TimeType.DisableAsZero and has no custom value selector, so only the watchdog
        /// preset elements can be picked.
        /// </summary>
        private readonly ComboBoxTimeItemModel _ethernetReactAfterInactivityTime;

        private readonly CheckableListItemModel _resetDevice;

        /// <summary>
        /// Used both to find this screen's channel among the device's monitoring channels and to
        /// match entries in a clear request.
        /// </summary>
        public ChannelType ChannelType => ChannelType.Ethernet;

        /// <summary>
        /// Channel model that the change actions write addresses, ports and the backup active flag
        /// into; it is replaced with the device's own Ethernet channel in ViewAppearing and
        /// UpdateContext.
        /// </summary>
        private EthernetChannel _channel;

        private readonly IMemoryMapService _memoryMapService;

        private readonly IDataContext _context;

        /// <summary>
        /// Builds all items with their texts, hints, ranges and initial visibility, then nests
        /// them, attaches change actions and subscribes to messages; the order of these last three
        /// steps matters because the actions reference the built items and the handlers read them.
        /// </summary>
        public EthernetViewModel(IMemoryMapService memoryMapService, IDataContext context) : base()
        {
            _networkParametersGroup = new GroupListItemModel()
            {
                Text = Resource.NetworkParameters
            };

            _serversGroup = new GroupListItemModel()
            {
                Text = Resource.Servers
            };

            _connectionGroup = new GroupListItemModel()
            {
                Text = Resource.Connection
            };

            _communicationStabilityGroup = new GroupListItemModel()
            {
                Text = Resource.CommunicationStability
            };

            _primaryServerGroup = new HeaderListItemModel()
            {
                Text = Resource.PrimaryServer
            };

            // Checked with Functions.IsValidBasicText; Validate and UpdateContext rely on this
            // rule through ValidatorAssistant.
            _primaryServerAddress = new TextListItemModel(31)
            {
                Text = Resource.Address,
                ValueRegexAction = Functions.IsValidBasicText,
                Hint = Resource.ServerAddressHint
            };

            _backupServerGroup = new CheckableListItemModel()
            {
                Text = Resource.BackupServer
            };

            // Starts hidden like all backup-server items; it becomes visible only when the backup
            // server checkbox is checked.
            _backupServerAddress = new TextListItemModel(31)
            {
                Text = Resource.Address,
                IsVisible = false,
                ValueRegexAction = Functions.IsValidBasicText,
                Hint = Resource.ServerAddressHint
            };

            // Offers only the dynamic and static choices, so the cast to IpType in the change
            // action and in UpdateContext holds for any selection.
            _networkParameterIP = new ComboBoxListItemModel()
            {
                Text = Resource.Ip,
                ComboBoxItems = new List<object>()
                {
                    IpType.DHCP,
                    IpType.Static
                }
            };

            // Hidden until a static IP is selected; of the five network fields, only this one
            // carries a validation rule.
            _networkParameterAddress = new TextListItemModel(15)
            {
                Text = Resource.AddressIP,
                IsVisible = false,
                ValueRegexAction = Functions.IsValidBasicText,
                Hint = Resource.AddressIPHint
            };

            _networkParameterMask = new TextListItemModel(15)
            {
                Text = Resource.Mask,
                IsVisible = false,
                Hint = Resource.MaskHint
            };

            _networkParameterGate = new TextListItemModel(15)
            {
                Text = Resource.Gate,
                IsVisible = false,
                Hint = Resource.GateHint
            };

            _networkParameterDns1 = new TextListItemModel(15)
            {
                Text = Resource.DNS1,
                IsVisible = false,
                Hint = Resource.DNS1Hint
            };

            _networkParameterDns2 = new TextListItemModel(15)
            {
                Text = Resource.DNS2,
                IsVisible = false,
                Hint = Resource.DNS2Hint
            };

            // A custom value must lie between 20 and 259200 seconds; the stored value is converted
            // from and to the memory map unit with the Converters helpers.
            _testEventsPeriod = new ComboBoxTimeItemModel()
            {
                Text = Resource.TestEventsPeriod,
                ComboBoxItems = TimeElementFactory.TestEventsPeriodEthernetElements.Cast<object>().ToList(),
                CustomValueSelector = new NumericListItemModel()
                {
                    Text = Resource.TestEventsPeriod,
                    Min = 20,
                    Max = 259200,
                    Sufix = Resource.UnitSecondSufix
                },
                CustomValueType = TimeValue.TimeType.CustomValue
            };

            _connectionPrimaryServerGroup = new HeaderListItemModel()
            {
                Text = Resource.PrimaryServer
            };

            // A custom interval must lie between 70 and 1275 seconds; the backup server interval
            // uses the same presets and limits.
            _primaryIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel()
            {
                Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
                ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalEthernetElements.Cast<object>().ToList(),
                CustomValueSelector = new NumericListItemModel()
                {
                    Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
                    Min = 70,
                    Max = 1275,
                    Sufix = Resource.UnitSecondSufix
                },
                CustomValueType = TimeValue.TimeType.CustomValue
            };

            // Slider from 1 to 100 attempts; it is hidden whenever the backup server is off, since
            // the backup change action also controls it.
            _primaryNumberOfConnectionAttempts = new SliderListItemModel()
            {
                Text = Resource.NumberOfConnectionAttemptsBeforeSwitchingToBackupServer,
                Min = 1,
                Max = 100
            };

            _primaryAlwaysTryToConnectToPrimaryServer = new CheckableListItemModel()
            {
                Text = Resource.AlwaysTryToConnectToPrimaryServerAtFirst
            };

            // Sub-header for the backup connection settings, kept hidden together with its three
            // children while no backup server is set.
            _connectionBackupServerGroup = new HeaderListItemModel()
            {
                Text = Resource.BackupServer,
                IsVisible = false
            };

            _backupIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel()
            {
                Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
                ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalEthernetElements.Cast<object>().ToList(),
                IsVisible = false,
                CustomValueSelector = new NumericListItemModel()
                {
                    Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
                    Min = 70,
                    Max = 1275,
                    Sufix = Resource.UnitSecondSufix
                },
                CustomValueType = TimeValue.TimeType.CustomValue
            };

            _backupNumberOfConnectionAttempts = new SliderListItemModel()
            {
                Text = Resource.NumberOfConnectionAttemptsBeforeSwitchingToPrimaryServer,
                Min = 1,
                Max = 100,
                IsVisible = false
            };

            // A custom disconnect time must lie between 15 and 86400 seconds.
            _backupDisconnectAfter = new ComboBoxTimeItemModel()
            {
                Text = Resource.DisconnectAfter,
                ComboBoxItems = TimeElementFactory.BackupServerDisconnectTimeElements.Cast<object>().ToList(),
                IsVisible = false,
                CustomValueSelector = new NumericListItemModel()
                {
                    Text = Resource.DisconnectAfter,
                    Min = 15,
                    Max = 86400,
                    Sufix = Resource.UnitSecondSufix
                },
                CustomValueType = TimeValue.TimeType.CustomValue
            };

            _isWatchdog = new CheckableListItemModel()
            {
                Text = Resource.MonitorEventState__StateGeneral__ETH_WATCHDOG
            };

            // TimeType.DisableAsZero marks a zero value as the disabled state for this item, so
            // turning the timer off means writing zero.
            _ethernetReactAfterInactivityTime = new ComboBoxTimeItemModel()
            {
                Text = Resource.AfterTime,
                ComboBoxItems = TimeElementFactory.WatchdogElements.Cast<object>().ToList(),
                CustomValueType = TimeValue.TimeType.DisableAsZero
            };

            _resetDevice = new CheckableListItemModel()
            {
                Text = Resource.DeviceReset
            };

            _memoryMapService = memoryMapService;
            _context = context;

            Title = Resource.Ethernet;

            // The port items are created after the rest because they take the inherited messenger;
            // both use Functions.IsValidPort as their rule.
            _primaryServerPortNumber = new TextNumericPortListItemModel(5, _messenger)
            {
                Text = Resource.Port,
                ValueRegexAction = Functions.IsValidPort,
                Hint = Resource.PortNumberHint
            };

            _backupServerPortNumber = new TextNumericPortListItemModel(5, _messenger)
            {
                Text = Resource.Port,
                ValueRegexAction = Functions.IsValidPort,
                Hint = Resource.PortNumberHint,
                IsVisible = false
            };

            // Placeholder channel so the change actions have a target before a device channel is
            // looked up.
            _channel = new EthernetChannel();

            // Nesting must exist before actions are attached and before any message handler reads
            // the groups.
            InitializeGroups();
            AddActions();
            // The tokens are kept in the inherited list because an MvvmCross messenger
            // subscription lasts only as long as its token is referenced.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            _subscriptionTokens.Add(_messenger.Subscribe<ClearChannelFromMapMessage>(ClearChannelFromMap));
        }

        /// <summary>
        /// Adds a single result group headed with this screen's title to the search message, built
        /// from all four top-level groups, and does nothing while the screen is not shown.
        /// </summary>
        private void Search(SearchMessage message)
        {
            if(IsShown)
            {
                SearchedElementsGroup searchedElementsGroup = new SearchedElementsGroup()
                {
                    Header = Title,
                };

                // SearchAssistant receives the search text and this view model along with each
                // group, so any matches it records can point back to this screen.
                SearchAssistant.AddGroup(this, _serversGroup, searchedElementsGroup, message.SearchText);
                SearchAssistant.AddGroup(this, _connectionGroup, searchedElementsGroup, message.SearchText);
                SearchAssistant.AddGroup(this, _communicationStabilityGroup, searchedElementsGroup, message.SearchText);
                SearchAssistant.AddGroup(this, _networkParametersGroup, searchedElementsGroup, message.SearchText);

                message.SearchElementsGroups.Add(searchedElementsGroup);
            }
        }

        /// <summary>
        /// Each time the view appears, re-fetches the device's Ethernet channel and reloads the
        /// static address, mask and gate from the current config, so these fields reflect the
        /// config now in the context rather than what Initialize loaded earlier.
        /// </summary>
        public override void ViewAppearing()
        {
            // SingleOrDefault returns null when the device has no Ethernet channel and throws when
            // it has more than one; the cast throws if the matching channel is not an
            // EthernetChannel.
            _channel = (EthernetChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType);

            Application.Core.Domain.MemoryMap.Config config = _context.CurrentContext.Config;

            string address = _memoryMapService.GetParam<CpxEthernetNetworkParametersAddress>(config).Value;

            _networkParameterAddress.Value = address;
            _networkParameterMask.Value = _memoryMapService.GetParam<CpxEthernetNetworkParametersMask>(config).Value;
            _networkParameterGate.Value = _memoryMapService.GetParam<CpxEthernetNetworkParametersGate>(config).Value;
            // The IP type is derived from the stored address through IpUtils.GetIpType, so it has
            // to be set after the address is read.
            _networkParameterIP.SelectedItem = IpUtils.GetIpType(address);
        }

        /// <summary>
        /// Hands each checked field to ValidatorAssistant with a path label such as Ethernet -&gt;
        /// Primary Server, so a reported error names where the field lives; hidden screens add
        /// nothing.
        /// </summary>
        private void Validate(ValidateMessage message)
        {
            if(IsShown)
            {
                ValidatorAssistant.AddIfWrong(message, _primaryServerAddress, $"{Resource.Ethernet} -> {Resource.PrimaryServer}", this);
                ValidatorAssistant.AddIfWrong(message, _primaryServerPortNumber, $"{Resource.Ethernet} -> {Resource.PrimaryServer}", this);
                ValidatorAssistant.AddIfWrong(message, _backupServerAddress, $"{Resource.Ethernet} -> {Resource.BackupServer}", this);
                ValidatorAssistant.AddIfWrong(message, _backupServerPortNumber, $"{Resource.Ethernet} -> {Resource.BackupServer}", this);
                // Mask, gate and DNS fields have no validation rule and are not passed here.
                ValidatorAssistant.AddIfWrong(message, _networkParameterAddress, $"{Resource.Ethernet} -> {Resource.NetworkParameters}", this);
            }
        }

        /// <summary>
        /// Builds the item tree: servers, connection, communication stability and network
        /// parameters, each holding its child items and nested sub-groups.
        /// </summary>
        private void InitializeGroups()
        {
            _primaryServerGroup.Items = new List<ListItemModel>() { _primaryServerAddress, _primaryServerPortNumber };
            _backupServerGroup.Items = new List<ListItemModel>() { _backupServerAddress, _backupServerPortNumber };
            _networkParameterIP.Items = new List<ListItemModel>()
            {
                 _networkParameterAddress,
                 _networkParameterMask,
                 _networkParameterGate,
                 _networkParameterDns1,
                 _networkParameterDns2
            };

            _connectionPrimaryServerGroup.Items = new List<ListItemModel>() { _primaryIntervalBetweenSubsequentConnectionAttempts, _primaryNumberOfConnectionAttempts, _primaryAlwaysTryToConnectToPrimaryServer };
            _connectionBackupServerGroup.Items = new List<ListItemModel>() { _backupIntervalBetweenSubsequentConnectionAttempts, _backupNumberOfConnectionAttempts, _backupDisconnectAfter };

            // The static network fields are not listed here; they hang under the IP combo box, so
            // they show only as its children.
            NetworkParametersGroup.Items = new List<ListItemModel>() { _networkParameterIP };
            ServersGroup.Items = new List<ListItemModel>() { _primaryServerGroup, _backupServerGroup };
            ConnectionGroup.Items = new List<ListItemModel>() { _testEventsPeriod, _connectionPrimaryServerGroup, _connectionBackupServerGroup };
            // The inactivity time and reset options are children of the watchdog checkbox rather
            // than of the stability group.
            _isWatchdog.Items = new List<ListItemModel>() { _ethernetReactAfterInactivityTime, _resetDevice };
            CommunicationStabilityGroup.Items = new List<ListItemModel>() { _isWatchdog };
        }

        /// <summary>
        /// Attaches the handlers that keep visibility and the channel model in step with user
        /// edits.
        /// </summary>
        private void AddActions()
        {
            _networkParameterIP.ChangeStateAction = () =>
            {
                // Dynamic IP hides all five static fields; static shows them. For example,
                // choosing Static gives isDhcp false, so address, mask, gate and both DNS fields
                // become visible.
                bool isDhcp = ((IpType)_networkParameterIP.SelectedItem).IsDhcp();

                _networkParameterAddress.IsVisible = !isDhcp;
                _networkParameterMask.IsVisible = !isDhcp;
                _networkParameterGate.IsVisible = !isDhcp;
                _networkParameterDns1.IsVisible = !isDhcp;
                _networkParameterDns2.IsVisible = !isDhcp;
            };

            // Also invoked directly at the end of Initialize, so the channel flag and visibility
            // match a loaded checkbox state.
            _backupServerGroup.ChangeStateAction = () =>
            {
                bool state = _backupServerGroup.Checked;
                // Writes into whatever channel _channel holds at that moment, either the
                // placeholder or the device channel fetched later.
                _channel.BackupServer.IsActive = state;

                _primaryNumberOfConnectionAttempts.IsVisible = state;
                _primaryAlwaysTryToConnectToPrimaryServer.IsVisible = state;
                _backupServerAddress.IsVisible = state;
                _backupServerPortNumber.IsVisible = state;
                _connectionBackupServerGroup.IsVisible = state;
                _backupIntervalBetweenSubsequentConnectionAttempts.IsVisible = state;
                _backupNumberOfConnectionAttempts.IsVisible = state;
                _backupDisconnectAfter.IsVisible = state;
            };

            // Address and port edits are mirrored into the channel model right away; the memory
            // map itself is only written in UpdateContext.
            _primaryServerAddress.ChangeStateAction = () => _channel.PrimaryServer.Address = _primaryServerAddress.Value;
            _primaryServerPortNumber.ChangeStateAction = () => _channel.PrimaryServer.Port = _primaryServerPortNumber.Value;

            _backupServerAddress.ChangeStateAction = () => _channel.BackupServer.Address = _backupServerAddress.Value;
            _backupServerPortNumber.ChangeStateAction = () => _channel.BackupServer.Port = _backupServerPortNumber.Value;
        }

        /// <summary>
        /// Loads every setting from the current context's config into the items when a new
        /// configuration arrives, applying defaults where the stored backup values are zero and
        /// finally refreshing backup-related visibility.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            Application.Core.Domain.MemoryMap.Config config = _context.CurrentContext.Config;

            // Global options are read once because the always-try-primary checkbox is stored as an
            // inverted flag inside them.
            var globalOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);

            _primaryServerAddress.Value = _memoryMapService.GetParam<CpxEthernetPrimaryServerAddress>(config).Value;
            // Stored ports are normalised through long.TryParse: "0080" becomes "80", while an
            // empty or non-numeric value becomes an empty string.
            _primaryServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<CpxEthernetPrimaryServerPortNumber>(config).Value, out long primaryServerPort) ? primaryServerPort.ToString() : string.Empty;

            // The backup address is trimmed before use, so an address of only spaces counts as
            // empty.
            var backupServerAddress = _memoryMapService.GetParam<CpxEthernetBackupServerAddress>(config).Value.Trim();
            _backupServerAddress.Value = backupServerAddress;
            _backupServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<CpxEthernetBackupServerPortNumber>(config).Value, out long backupServerPort) ? backupServerPort.ToString() : string.Empty;
            // The backup server checkbox is derived from the address alone: any non-empty trimmed
            // address checks it, even without a port.
            _backupServerGroup.Checked = !string.IsNullOrEmpty(backupServerAddress);

            string address = _memoryMapService.GetParam<CpxEthernetNetworkParametersAddress>(config).Value;

            _networkParameterAddress.Value = address;
            _networkParameterMask.Value = _memoryMapService.GetParam<CpxEthernetNetworkParametersMask>(config).Value;
            _networkParameterGate.Value = _memoryMapService.GetParam<CpxEthernetNetworkParametersGate>(config).Value;
            _networkParameterDns1.Value = _memoryMapService.GetParam<CpxEthernetNetworkParametersDns1>(config).Value;
            _networkParameterDns2.Value = _memoryMapService.GetParam<CpxEthernetNetworkParametersDns2>(config).Value;
            _networkParameterIP.SelectedItem = IpUtils.GetIpType(address);

            // Stored times are converted to seconds with Converters.TenMilisecondsToSeconds before
            // being matched against the item's preset or custom values.
            double testPeriod = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<CpxEthernetTestPeriod>(config).Value);
            _testEventsPeriod.LoadValueFrom(testPeriod);

            double subsequentConnectionsInterval = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<CpxEthernetPrimaryServerInterval>(config).Value);
            _primaryIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(subsequentConnectionsInterval);
            _primaryNumberOfConnectionAttempts.Value = _memoryMapService.GetParam<CpxEthernetPrimaryServerNumberOfConnectionAttempts>(config).Value;
            // The checkbox shows the inverse of IsNotConnectPrimaryServerFirstEth; UpdateContext
            // inverts it again on save.
            _primaryAlwaysTryToConnectToPrimaryServer.Checked = !globalOptions.IsNotConnectPrimaryServerFirstEth;

            double backupServerInterval = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<CpxEthernetBackupServerInterval>(config).Value);
            // A stored backup interval of zero is shown as the Time4s preset instead of being
            // loaded as a value.
            if (backupServerInterval == 0)
            {
                _backupIntervalBetweenSubsequentConnectionAttempts.SelectedItem = TimeElement.Time4s;
            }
            else
            {
                _backupIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(backupServerInterval);
            }

            uint numberBackupServerAttempts = _memoryMapService.GetParam<CpxEthernetBackupServerNumberOfConnectionAttempts>(config).Value;
            // A stored attempt count of zero is replaced by the parameter type's Default; any
            // other count is shown unchanged.
            _backupNumberOfConnectionAttempts.Value = numberBackupServerAttempts == 0 ? (long)CpxEthernetBackupServerNumberOfConnectionAttempts.Default : numberBackupServerAttempts;

            double backupServerDisconnectTime = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<CpxEthernetBackupServerDisconnectAfterTime>(config).Value);
            if (backupServerDisconnectTime == 0)
            {
                // A zero disconnect time is likewise shown as the Time1min preset.
                _backupDisconnectAfter.SelectedItem = TimeElement.Time1min;
            }
            else
            {
                _backupDisconnectAfter.LoadValueFrom(backupServerDisconnectTime);
            }

            // Watchdog settings are fetched for WatchdogType.Ethernet, and WatchdogAssistant
            // spreads them over the checkbox, the time item and the reset option.
            CpxWatchdogSettingsParam watchdogSettings = _memoryMapService.GetParam<CpxWatchdogSettingsParam>(config, WatchdogType.Ethernet);
            WatchdogAssistant.SetWatchdogControls<CpxWatchdogTimeoutParam, CpxWatchdogOptionsParam>(_isWatchdog, _ethernetReactAfterInactivityTime, _resetDevice, watchdogSettings);
            // Runs after Checked has been set so that visibility and BackupServer.IsActive follow
            // the loaded address.
            _backupServerGroup.ChangeStateAction();
        }

        /// <summary>
        /// Writes the items back into the given device's config and mirrors server data into the
        /// channel. When validates is true, the server addresses, ports and static address are
        /// written only if their field passes validation; when false, they are written regardless.
        /// The remaining settings are always written. Nothing happens while the screen is not
        /// shown.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (IsShown)
            {
                // The channel is looked up again from the observable device, so the mirrored
                // values land on the current Ethernet channel.
                _channel = (EthernetChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType);

                Application.Core.Domain.MemoryMap.Config config = device.Config;

                // Global options are read first, edited in memory below and written back as a
                // whole near the end.
                var globalOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);

                // A failing field is skipped and keeps its previous memory map value, while the
                // other fields are still saved.
                if (!validates || ValidatorAssistant.FieldValidates(_primaryServerAddress))
                {
                    _memoryMapService.SetParam<CpxEthernetPrimaryServerAddress>(config, _primaryServerAddress.Value);
                    _channel.PrimaryServer.Address = _primaryServerAddress.Value;
                }

                if (!validates || ValidatorAssistant.FieldValidates(_primaryServerPortNumber))
                {
                    // An empty port is stored as an empty string; otherwise the value is
                    // normalised, so "0443" is stored as "443".
                    _memoryMapService.SetParam<CpxEthernetPrimaryServerPortNumber>(config, string.IsNullOrEmpty(_primaryServerPortNumber.Value) ? "" : long.Parse(_primaryServerPortNumber.Value).ToString());
                    _channel.PrimaryServer.Port = _primaryServerPortNumber.Value;
                }

                // The active flag is updated before the backup address check, so it follows the
                // checkbox even when the address fails validation.
                _channel.BackupServer.IsActive = _backupServerGroup.Checked;

                if (!validates || ValidatorAssistant.FieldValidates(_backupServerAddress))
                {
                    _memoryMapService.SetParam<CpxEthernetBackupServerAddress>(config, _backupServerGroup.Checked ? _backupServerAddress.Value : "");
                    _channel.BackupServer.Address = _backupServerAddress.Value;
                }

                if (!validates || ValidatorAssistant.FieldValidates(_backupServerPortNumber))
                {
                    _memoryMapService.SetParam<CpxEthernetBackupServerPortNumber>(config, string.IsNullOrEmpty(_backupServerPortNumber.Value) ? "" : long.Parse(_backupServerPortNumber.Value).ToString());
                    _channel.BackupServer.Port = _backupServerPortNumber.Value;
                }

                // With a dynamic IP, the address, mask, gate and both DNS entries are written as
                // empty strings instead of the hidden field values.
                bool isDhcp = ((IpType)_networkParameterIP.SelectedItem).IsDhcp();
                if (!validates || ValidatorAssistant.FieldValidates(_networkParameterAddress))
                {
                    _memoryMapService.SetParam<CpxEthernetNetworkParametersAddress>(config, isDhcp ? "" : _networkParameterAddress.Value);
                }
                // Only the address is gated by validation; mask, gate and DNS are always written.
                _memoryMapService.SetParam<CpxEthernetNetworkParametersMask>(config, isDhcp ? "" : _networkParameterMask.Value);
                _memoryMapService.SetParam<CpxEthernetNetworkParametersGate>(config, isDhcp ? "" : _networkParameterGate.Value);
                _memoryMapService.SetParam<CpxEthernetNetworkParametersDns1>(config, isDhcp ? "" : _networkParameterDns1.Value);
                _memoryMapService.SetParam<CpxEthernetNetworkParametersDns2>(config, isDhcp ? "" : _networkParameterDns2.Value);

                // Times are taken as seconds in the item's custom value type, converted back with
                // Converters.SecondsToTenMiliseconds and cast to uint for storage.
                double testPeriod = _testEventsPeriod.SelectedValueInCustomValueType.Value;
                _memoryMapService.SetParam<CpxEthernetTestPeriod>(config, (uint)Converters.SecondsToTenMiliseconds(testPeriod));

                double subsequentConnectionsIntervalMain = _primaryIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
                _memoryMapService.SetParam<CpxEthernetPrimaryServerInterval>(config, (uint)Converters.SecondsToTenMiliseconds(subsequentConnectionsIntervalMain));
                _memoryMapService.SetParam<CpxEthernetPrimaryServerNumberOfConnectionAttempts>(config, (uint)_primaryNumberOfConnectionAttempts.Value);
                // Stored inverted: a checked box writes false to
                // IsNotConnectPrimaryServerFirstEth.
                globalOptions.IsNotConnectPrimaryServerFirstEth = !_primaryAlwaysTryToConnectToPrimaryServer.Checked;

                double subsequentConnectionsIntervalBackup = _backupIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
                _memoryMapService.SetParam<CpxEthernetBackupServerInterval>(config, (uint)Converters.SecondsToTenMiliseconds(subsequentConnectionsIntervalBackup));
                _memoryMapService.SetParam<CpxEthernetBackupServerNumberOfConnectionAttempts>(config, (uint)_backupNumberOfConnectionAttempts.Value);

                double backupServerDisconnectAfterTime = _backupDisconnectAfter.SelectedValueInCustomValueType.Value;
                _memoryMapService.SetParam<CpxEthernetBackupServerDisconnectAfterTime>(config, (uint)Converters.SecondsToTenMiliseconds(backupServerDisconnectAfterTime));

                // WatchdogAssistant rebuilds the Ethernet watchdog parameter from the checkbox,
                // the time item and the reset option, the reverse of SetWatchdogControls in
                // Initialize.
                WatchdogSettingsParam<CpxWatchdogTimeoutParam, CpxWatchdogOptionsParam> watchdogSettingsParam = WatchdogAssistant.GetWatchdogParams<CpxWatchdogSettingsParam, CpxWatchdogTimeoutParam, CpxWatchdogOptionsParam>
                                                                             (WatchdogType.Ethernet, _isWatchdog, _ethernetReactAfterInactivityTime, _resetDevice);
                _memoryMapService.SetParam(config, watchdogSettingsParam);
                // Written after every flag change above, so the edited global options reach the
                // config.
                _memoryMapService.SetParam(config, globalOptions);

                _logger.Info($"{this} updated context");
            }
        }

        /// <summary>
        /// Clears this channel only when the request lists ChannelType.Ethernet; a null list
        /// matches nothing because the null-conditional comparison is not true.
        /// </summary>
        private void ClearChannelFromMap(ClearChannelFromMapMessage message)
        {
            if (message.ChannelsToClear?.Contains(ChannelType) == true)
            {
                ClearChannelFromMap(message.Device);
            }
        }

        /// <summary>
        /// Sets the Ethernet priority to zero and blanks both server addresses and ports in the
        /// device's config; the edited items and the channel model are left as they are.
        /// </summary>
        private void ClearChannelFromMap(IDevice device)
        {
            // Priority is written first with zero, and the four address and port entries follow
            // with empty strings.
            _memoryMapService.SetParam<CpxEthernetPriority>(device.Config, 0);
            _memoryMapService.SetParam<CpxEthernetPrimaryServerAddress>(device.Config, string.Empty);
            _memoryMapService.SetParam<CpxEthernetPrimaryServerPortNumber>(device.Config, string.Empty);
            _memoryMapService.SetParam<CpxEthernetBackupServerAddress>(device.Config, string.Empty);
            _memoryMapService.SetParam<CpxEthernetBackupServerPortNumber>(device.Config, string.Empty);
        }
    }
}
