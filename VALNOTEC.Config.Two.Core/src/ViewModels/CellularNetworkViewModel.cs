/*
 * Moves the cellular channel's settings between the device configuration memory map and a tree of
 * list-item models shown on one screen. The constructor builds every item, with text lengths taken
 * from MemoryMapInfo.Lengths and fixed ranges for the time pickers. It then nests the items under
 * three top-level groups, wires change actions and subscribes to messenger messages. A
 * NewConfigurationMessage fills the items from the current config through
 * IMemoryMapService.GetParam, and ViewAppearing refreshes the dual-SIM labels and APN data.
 * UpdateContext writes the edited values back with SetParam and mirrors the server address and
 * port onto the monitoring channel object, while validation, search and clearing run in answer to
 * messages.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Application.Core.Actions;
using Application.Core.Actions.ActionTypes;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams;
using Application.Core.Domain.Monitoring;
using Application.Core.Factories;
using Application.Core.Utils.Logger;
using Application.Core.Models;
using static Application.Core.Models.TimeValue;
using Application.Core.MvvmApp.Commands;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.MvvmApp.ViewModels.Configuration;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.ConfigurationMessages;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using RestSharp.Extensions;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Serves as the IConnectionChannel for ChannelType.CellularNetwork and as an IContextUpdater, so
    /// outside code decides when UpdateContext runs and whether this screen counts as shown.
    /// </summary>
    public class CellularNetworkViewModel : BaseViewModel, IConnectionChannel, IContextUpdater
    {
        /// <summary>
        /// Top-level group bound through ServersGroup; InitializeGroups fills it with the primary
        /// header and the checkable backup item.
        /// </summary>
        private GroupListItemModel _serversGroup;
        /// <summary>
        /// Top-level group bound through ConnectionGroup; it holds the test period item and the
        /// per-server reconnect headers.
        /// </summary>
        private GroupListItemModel _connectionServerGroup;
        /// <summary>
        /// Top-level group bound through LinkControlGroup; it holds only the watchdog checkbox,
        /// which carries its own child items.
        /// </summary>
        private GroupListItemModel _linkControlServerGroup;
        private readonly HeaderListItemModel _primaryServerGroup;
        private readonly TextListItemModel _primaryAddress;
        private readonly TextNumericPortListItemModel _primaryPortNumber;
        private readonly HeaderListItemModel _primaryApnGroup;
        private readonly TextListItemModel _primaryApnName;
        private readonly TextListItemModel _primaryApnUserId;
        private readonly PasswordTextListItemModel _primaryApnUserPassword;
        private readonly TextListItemModel _primaryNetworkParameterDns1;
        private readonly TextListItemModel _primaryNetworkParameterDns2;
        /// <summary>
        /// The backup toggle; its Checked state drives the visibility of every backup item and
        /// BackupServer.IsActive, both through its ChangeStateAction.
        /// </summary>
        private readonly CheckableListItemModel _backupServerGroup;
        private readonly TextListItemModel _backupAddress;
        private readonly TextNumericPortListItemModel _backupPortNumber;
        private readonly HeaderListItemModel _backupApnGroup;
        private readonly TextListItemModel _backupApnName;
        private readonly TextListItemModel _backupApnUserId;
        private readonly PasswordTextListItemModel _backupApnUserPassword;
        private readonly ComboBoxTimeItemModel _testEventsPeriod;
        private readonly HeaderListItemModel _connectionPrimaryServerGroup;
        private readonly ComboBoxTimeItemModel _primaryIntervalBetweenSubsequentConnectionAttempts;
        private readonly SliderListItemModel _primaryNumberOfConnectionAttempts;
        private readonly CheckableListItemModel _primaryAlwaysTryToConnectToPrimaryServer;
        private readonly HeaderListItemModel _connectionBackupServerGroup;
        private readonly ComboBoxTimeItemModel _backupIntervalBetweenSubsequentConnectionAttempts;
        private readonly SliderListItemModel _backupNumberOfConnectionAttempts;
        private readonly ComboBoxTimeItemModel _backupDisconnectAfter;
        private readonly CheckableListItemModel _isGprsWatchdog;
        private readonly ComboBoxTimeItemModel _gprsReactAfterInactivityTime;
        private readonly CheckableListItemModel _resetDevice;
        /// <summary>
        /// Starts as a fresh CellularNetworkChannel, is replaced by the device's cellular
        /// monitoring channel in DualSimAdjustControls and UpdateContext, and the change actions
        /// write into whichever instance is current when they fire.
        /// </summary>
        private CellularNetworkChannel _channel;

        private readonly IMemoryMapService _memoryMapService;
        private readonly Application.Core.DataContext.IDataContext _context;


        public GroupListItemModel ServersGroup
        {
            get => _serversGroup;
            set => SetProperty(ref _serversGroup, value);
        }

        public GroupListItemModel ConnectionGroup
        {
            get => _connectionServerGroup;
            set => SetProperty(ref _connectionServerGroup, value);
        }

        public GroupListItemModel LinkControlGroup
        {
            get => _linkControlServerGroup;
            set => SetProperty(ref _linkControlServerGroup, value);
        }

        /// <summary>
        /// Set from outside; while false, Search, Validate and UpdateContext do nothing.
        /// </summary>
        public bool IsShown { get; set; }

        public ChannelType ChannelType => ChannelType.CellularNetwork;

        /// <summary>
        /// Items are created first because InitializeGroups and AddActions only link and wire
        /// existing objects; _context must be assigned before InitializeGroups, which reads the
        /// DualSim support flag from it.
        /// </summary>
        public CellularNetworkViewModel(IMemoryMapService memoryMapService, Application.Core.DataContext.IDataContext context) : base()
        {
            _serversGroup = new GroupListItemModel()
            {
                Text = Application.Core.Resources.Resource.Servers
            };

            _connectionServerGroup = new GroupListItemModel()
            {
                Text = Application.Core.Resources.Resource.Connection
            };

            _linkControlServerGroup = new GroupListItemModel()
            {
                Text = Application.Core.Resources.Resource.CommunicationStability
            };

            _primaryServerGroup = new HeaderListItemModel
            {
                Text = Application.Core.Resources.Resource.PrimaryServer,
            };

            // The max length comes from the memory-map length of the matching parameter type, so
            // typed text never exceeds what the config field can hold; the same pattern repeats
            // for every text and port item below.
            _primaryAddress = new TextListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxCellularNetworkPrimaryServerAddress)]) {
                Text = Application.Core.Resources.Resource.Address,
                ValueRegexAction = Functions.IsValidBasicText,
                Hint = Application.Core.Resources.Resource.ServerAddressHint
            };

            _primaryApnGroup = new HeaderListItemModel
            {
                Text = Application.Core.Resources.Resource.APNParameters
            };

            _primaryApnName = new TextListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxPrimaryNameApn)]) {
                Text = Application.Core.Resources.Resource.APN,
                Hint = Application.Core.Resources.Resource.APNNameHint
            };

            _primaryApnUserId = new TextListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxPrimaryUseIdApn)]) {
                Text = Application.Core.Resources.Resource.UserId,
                Hint = Application.Core.Resources.Resource.APNUserIdHint,
            };

            // Password items also take the messenger from the base class, as do the port items;
            // the text items do not.
            _primaryApnUserPassword = new PasswordTextListItemModel((int)MemoryMapInfo.Lengths[typeof(CpxPrimaryUserPasswordApn)], _messenger) {
                Text = Application.Core.Resources.Resource.UserPassword,
                CanPeek = true,
                IsNumericOnly = false,
                Hint = Application.Core.Resources.Resource.EnterPassword
            };

            _primaryNetworkParameterDns1 = new TextListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxPrimaryCellularNetworkDns1)]) {
                Text = Application.Core.Resources.Resource.DNS1,
                Hint = Application.Core.Resources.Resource.DNS1Hint
            };

            _primaryNetworkParameterDns2 = new TextListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxPrimaryCellularNetworkDns2)]) {
                Text = Application.Core.Resources.Resource.DNS2,
                Hint = Application.Core.Resources.Resource.DNS2Hint
            };

            // Unlike the primary header, the backup header is checkable, because the backup server
            // can be switched off.
            _backupServerGroup = new CheckableListItemModel
            {
                Text = Application.Core.Resources.Resource.BackupServer
            };

            _backupAddress = new TextListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxGprsServerBackupAddress)]) {
                Text = Application.Core.Resources.Resource.Address,
                ValueRegexAction = Functions.IsValidBasicText,
                Hint = Application.Core.Resources.Resource.ServerAddressHint
            };

            _backupApnGroup = new HeaderListItemModel
            {
                Text = Application.Core.Resources.Resource.APNParameters
            };

            _backupApnName = new TextListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxBackupNameApn)]) {
                Text = Application.Core.Resources.Resource.APN,
                Hint = Application.Core.Resources.Resource.APNNameHint
            };

            _backupApnUserId = new TextListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxBackupUseIdApn)]) {
                Text = Application.Core.Resources.Resource.UserId,
                Hint = Application.Core.Resources.Resource.APNUserIdHint,
            };

            _backupApnUserPassword = new PasswordTextListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxBackupUserPasswordApn)], _messenger) {
                Text = Application.Core.Resources.Resource.UserPassword,
                CanPeek = true,
                IsNumericOnly = false,
                Hint = Application.Core.Resources.Resource.EnterPassword
            };

            // The preset list comes from TimeElementFactory, and the custom selector accepts 20 to
            // 259200 seconds; CustomValueType Seconds matches the seconds value that Initialize
            // loads and UpdateContext reads back.
            _testEventsPeriod = new ComboBoxTimeItemModel() {
                Text = Application.Core.Resources.Resource.TestEventsPeriod,
                ComboBoxItems = TimeElementFactory.TestEventsPeriodCellularElements.Cast<object>().ToList(),
                CustomValueSelector = new NumericListItemModel() {
                    Text = Application.Core.Resources.Resource.TestEventsPeriod,
                    Min = Settings.MIN_TIME_TEST_EVENTS_PERIOD_CELLULAR_NETWORK,
                    Max = Settings.MAX_TIME_TEST_EVENTS_PERIOD_CELLULAR_NETWORK,
                    Sufix = Application.Core.Resources.Resource.UnitSecondSufix
                },
                CustomValueType = TimeType.Seconds
            };

            // The port text length is also bounded by the memory-map length, and
            // Functions.IsValidPort supplies the check that Validate and UpdateContext rely on.
            _backupPortNumber = new TextNumericPortListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxGprsServerBackupPortNumber)], _messenger) {
                Text = Application.Core.Resources.Resource.Port,
                ValueRegexAction = Functions.IsValidPort,
                Hint = Application.Core.Resources.Resource.PortNumberHint
            };

            _primaryPortNumber = new TextNumericPortListItemModel(maxLength: (int)MemoryMapInfo.Lengths[typeof(CpxCellularNetworkPrimaryServerPortNumber)], _messenger) {
                Text = Application.Core.Resources.Resource.Port,
                ValueRegexAction = Functions.IsValidPort,
                Hint = Application.Core.Resources.Resource.PortNumberHint
            };

            // Connection
            _connectionPrimaryServerGroup = new HeaderListItemModel()
            {
                Text = Application.Core.Resources.Resource.PrimaryServer,
            };

            // Custom intervals are limited to 70 to 1275 seconds; the backup interval item below
            // uses the same presets and limits.
            _primaryIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel() {
                Text = Application.Core.Resources.Resource.IntervalBetweenSubsequentConnectionAttempts,
                ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalCellularElements.Cast<object>().ToList(),
                CustomValueSelector = new NumericListItemModel() {
                    Text = Application.Core.Resources.Resource.IntervalBetweenSubsequentConnectionAttempts,
                    Min = Settings.MIN_TIME_BETWEEN_CONNECTION_ATTEMPTS_CELLULAR_NETWORK,
                    Max = Settings.MAX_TIME_BETWEEN_CONNECTION_ATTEMPTS_CELLULAR_NETWORK,
                    Sufix = Application.Core.Resources.Resource.UnitSecondSufix
                },
                CustomValueType = TimeType.Seconds
            };

            // The attempt count is bounded to 1..100, and UpdateContext casts the slider value
            // straight to uint.
            _primaryNumberOfConnectionAttempts = new SliderListItemModel() {
                Text = Application.Core.Resources.Resource.SIMNumberOfConnectionAttemptsBeforeSwitchingToBackupServer,
                Min = Settings.MIN_CONNECTION_ATTEMPTS_PRIMARY_SERVER_GPRS,
                Max = Settings.MAX_CONNECTION_ATTEMPTS_PRIMARY_SERVER_GPRS
            };

            _primaryAlwaysTryToConnectToPrimaryServer = new CheckableListItemModel()
            {
                Text = Application.Core.Resources.Resource.SIMAlwaysTryToConnectToPrimaryServerAtFirst
            };

            // Hidden at start; it only appears once the backup toggle's ChangeStateAction runs
            // with Checked set.
            _connectionBackupServerGroup = new HeaderListItemModel()
            {
                Text = Application.Core.Resources.Resource.BackupServer,
                IsVisible = false
            };

            // Shares its preset list with the primary interval item, but Initialize handles a
            // stored zero by selecting a fixed preset instead.
            _backupIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel() {
                Text = Application.Core.Resources.Resource.IntervalBetweenSubsequentConnectionAttempts,
                ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalCellularElements.Cast<object>().ToList(),
                CustomValueSelector = new NumericListItemModel() {
                    Text = Application.Core.Resources.Resource.IntervalBetweenSubsequentConnectionAttempts,
                    Min = Settings.MIN_TIME_BETWEEN_CONNECTION_ATTEMPTS_CELLULAR_NETWORK,
                    Max = Settings.MAX_TIME_BETWEEN_CONNECTION_ATTEMPTS_CELLULAR_NETWORK,
                    Sufix = Application.Core.Resources.Resource.UnitSecondSufix
                },
                CustomValueType = TimeType.Seconds
            };

            // Also bounded to 1..100; Initialize replaces a stored zero with the parameter's
            // Default, so the slider never starts below its minimum from that path.
            _backupNumberOfConnectionAttempts = new SliderListItemModel() {
                Text = Application.Core.Resources.Resource.SIMNumberOfConnectionAttemptsBeforeSwitchingToPrimaryServer,
                Min = Settings.MIN_CONNECTION_ATTEMPTS_PRIMARY_SERVER_BACKUP_GPRS,
                Max = Settings.MAX_CONNECTION_ATTEMPTS_PRIMARY_SERVER_BACKUP_GPRS
            };

            // Hidden at start like the backup connection header; custom values run from 15 to
            // 86400 seconds.
            _backupDisconnectAfter = new ComboBoxTimeItemModel() {
                Text = Application.Core.Resources.Resource.DisconnectAfter,
                ComboBoxItems = TimeElementFactory.BackupServerDisconnectTimeElements.Cast<object>().ToList(),
                CustomValueSelector = new NumericListItemModel() {
                    Text = Application.Core.Resources.Resource.DisconnectAfter,
                    Min = Settings.MIN_DISCONNECT_TIMEFROM_BACKUP_SERVER,
                    Max = Settings.MAX_DISCONNECT_TIMEFROM_BACKUP_SERVER,
                    Sufix = Application.Core.Resources.Resource.UnitSecondSufix
                },
                IsVisible = false,
                CustomValueType = TimeType.Seconds
            };

            _isGprsWatchdog = new CheckableListItemModel()
            {
                Text = Application.Core.Resources.Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG
            };

            // No custom selector is given, so only the WatchdogElements presets can be chosen, and
            // they are measured in minutes rather than seconds.
            _gprsReactAfterInactivityTime = new ComboBoxTimeItemModel() {
                Text = Application.Core.Resources.Resource.AfterTime,
                ComboBoxItems = TimeElementFactory.WatchdogElements.Cast<object>().ToList(),
                CustomValueType = TimeType.Minutes
            };

            _resetDevice = new CheckableListItemModel()
            {
                Text = Application.Core.Resources.Resource.DeviceReset
            };

            _memoryMapService = memoryMapService;
            _context = context;
            Title = Application.Core.Resources.Resource.CellularNetwork;

            _channel = new CellularNetworkChannel();
            InitializeGroups();
            AddActions();
            // The tokens are kept in _subscriptionTokens because an MvvmCross messenger
            // subscription ends once its token is no longer referenced.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            _subscriptionTokens.Add(_messenger.Subscribe<ClearChannelFromMapMessage>(ClearChannelFromMap));
        }

        /// <summary>
        /// Searches the three top-level groups into one result group headed by the screen title.
        /// The group is added to the message even if SearchAssistant put nothing into it, but only
        /// while the screen is shown.
        /// </summary>
        private void Search(SearchMessage message)
        {
            if (IsShown)
            {
                var group = new SearchedElementsGroup()
                {
                    Header = Title,
                };

                SearchAssistant.AddGroup(this, _serversGroup, group, message.SearchText, null, null);
                SearchAssistant.AddGroup(this, _connectionServerGroup, group, message.SearchText, null, null);
                SearchAssistant.AddGroup(this, _linkControlServerGroup, group, message.SearchText, null, null);
                message.SearchElementsGroups.Add(group);
            }
        }

        /// <summary>
        /// Only the two addresses and two ports are checked; APN and DNS fields are never reported.
        /// Each error is labelled with a "Cellular network -&gt; server" path so the user can find
        /// the field.
        /// </summary>
        private void Validate(ValidateMessage message)
        {
            if (IsShown)
            {
                ValidatorAssistant.AddIfWrong(message, _primaryAddress, Application.Core.Resources.Resource.CellularNetwork + " -> " + Application.Core.Resources.Resource.PrimaryServer, this);
                ValidatorAssistant.AddIfWrong(message, _primaryPortNumber, Application.Core.Resources.Resource.CellularNetwork + " -> " + Application.Core.Resources.Resource.PrimaryServer, this);
                ValidatorAssistant.AddIfWrong(message, _backupAddress, Application.Core.Resources.Resource.CellularNetwork + " -> " + Application.Core.Resources.Resource.BackupServer, this);
                ValidatorAssistant.AddIfWrong(message, _backupPortNumber, Application.Core.Resources.Resource.CellularNetwork + " -> " + Application.Core.Resources.Resource.BackupServer, this);
            }
        }

        /// <summary>
        /// The backup toggle action is also invoked directly at the end of Initialize, so both
        /// loading and user clicks set visibility through the same code. The address and port
        /// actions keep _channel in step with each edit.
        /// </summary>
        private void AddActions()
        {
            _backupServerGroup.ChangeStateAction = () => {
                var isVisible = _backupServerGroup.Checked;
                _channel.BackupServer.IsActive = isVisible;
                _primaryNumberOfConnectionAttempts.IsVisible = isVisible;
                _primaryAlwaysTryToConnectToPrimaryServer.IsVisible = isVisible;
                _connectionBackupServerGroup.IsVisible = isVisible;
                _backupAddress.IsVisible = isVisible;
                _backupPortNumber.IsVisible = isVisible;
                // Without DualSim support the backup APN items are never added to the tree, so
                // their visibility is left alone. With support, they show only when backup is
                // checked and the observable device reports dual SIM.
                if (_context.CurrentContext.Properties.Support.DualSim)
                {
                    ChangeBackupApnVisibility(isVisible && _context.ObservableDevice.IsDualSim);
                }
                _backupIntervalBetweenSubsequentConnectionAttempts.IsVisible = isVisible;
                _backupNumberOfConnectionAttempts.IsVisible = isVisible;
                _backupDisconnectAfter.IsVisible = isVisible;
            };

            _primaryAddress.ChangeStateAction = () =>
            {
                _channel.PrimaryServer.Address = _primaryAddress.Value;
            };

            _primaryPortNumber.ChangeStateAction  = () =>
            {
                _channel.PrimaryServer.Port = _primaryPortNumber.Value;
            };

            _backupAddress.ChangeStateAction = () =>
            {
                _channel.BackupServer.Address = _backupAddress.Value;
            };

            _backupPortNumber.ChangeStateAction  = () =>
            {
                _channel.BackupServer.Port = _backupPortNumber.Value;
            };
        }

        /// <summary>
        /// Switches the backup APN header and its three fields together, so the header is never
        /// shown without its fields.
        /// </summary>
        private void ChangeBackupApnVisibility(bool isVisible)
        {
            _backupApnGroup.IsVisible = isVisible;
            _backupApnName.IsVisible = isVisible;
            _backupApnUserId.IsVisible = isVisible;
            _backupApnUserPassword.IsVisible = isVisible;
        }

        /// <summary>
        /// Builds the tree. Servers holds Primary (address, port, and an APN group with name, user,
        /// password, DNS1, DNS2) and Backup (address, port, and the APN group only on dual-SIM
        /// hardware). Connection holds the test period and one header per server. Link control
        /// holds the watchdog.
        /// </summary>
        private void InitializeGroups()
        {
            _primaryApnGroup.Items = new List<ListItemModel>()
            {
                { _primaryApnName },
                { _primaryApnUserId },
                { _primaryApnUserPassword },
                { _primaryNetworkParameterDns1 },
                { _primaryNetworkParameterDns2 },
            };
            _primaryServerGroup.Items = new List<ListItemModel>()
            {
                { _primaryAddress },
                { _primaryPortNumber },
                { _primaryApnGroup }
            };

            _backupApnGroup.Items = new List<ListItemModel>()
            {
                { _backupApnName },
                { _backupApnUserId },
                { _backupApnUserPassword }
            };

            _backupServerGroup.Items = new List<ListItemModel>()
            {
                { _backupAddress },
                { _backupPortNumber }
            };

            // The backup APN group has no DNS items, and it joins the tree only when the hardware
            // supports dual SIM.
            if (_context.CurrentContext.Properties.Support.DualSim)
            {
                _backupServerGroup.Items.Add(_backupApnGroup);
            }

            _connectionPrimaryServerGroup.Items = new List<ListItemModel>()
            {
                { _primaryIntervalBetweenSubsequentConnectionAttempts },
                { _primaryNumberOfConnectionAttempts },
                { _primaryAlwaysTryToConnectToPrimaryServer },
            };
            _connectionBackupServerGroup.Items = new List<ListItemModel>()
            {
                { _backupIntervalBetweenSubsequentConnectionAttempts },
                { _backupNumberOfConnectionAttempts },
                { _backupDisconnectAfter }
            };

            ServersGroup.Items = new List<ListItemModel>()
            {
                { _primaryServerGroup },
                { _backupServerGroup },
            };

            ConnectionGroup.Items = new List<ListItemModel>()
            {
                 { _testEventsPeriod },
                 { _connectionPrimaryServerGroup },
                 { _connectionBackupServerGroup }
             };

            // The timeout and reset items are children of the watchdog checkbox, which is the only
            // item directly under LinkControlGroup.
            _isGprsWatchdog.Items = new List<ListItemModel>()
            {
                { _gprsReactAfterInactivityTime },
                { _resetDevice }
            };

            LinkControlGroup.Items = new List<ListItemModel>()
             {
                    { _isGprsWatchdog },
             };
        }

        /// <summary>
        /// The order matters. Values load first, then the backup toggle action applies visibility
        /// for the loaded Checked state, then the dual-SIM labels and channel are set, and the APN
        /// data loads last.
        /// </summary>
        public void Initialize(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;

            // Primary server
            // IP or DNS
            _primaryAddress.Value = _memoryMapService.GetParam<CpxCellularNetworkPrimaryServerAddress>(config).Value;

            // GPRS port
            _primaryPortNumber.Value = long.TryParse(_memoryMapService.GetParam<CpxCellularNetworkPrimaryServerPortNumber>(config).Value, out long primaryPort) ? primaryPort.ToString() : string.Empty;

            // Backup server
            _backupAddress.Value = _memoryMapService.GetParam<CpxGprsServerBackupAddress>(config).Value;
            // Stored ports are normalised through long.TryParse. For example, "0080" becomes 80
            // and then "80", while text that fails to parse, including an empty value, leaves the
            // field empty. The primary port above is handled the same way.
            _backupPortNumber.Value = long.TryParse(_memoryMapService.GetParam<CpxGprsServerBackupPortNumber>(config).Value, out long backupPort) ? backupPort.ToString() : string.Empty;

            // Backup counts as enabled unless the stored address is exactly the empty string, so
            // clearing the backup address and saving turns the toggle off at the next load.
            _backupServerGroup.Checked = _backupAddress.Value != string.Empty;

            // The stored value goes through TenMilisecondsToSeconds because the item works in
            // seconds, and UpdateContext applies the reverse SecondsToTenMiliseconds when saving.
            double testPeriond = _memoryMapService.GetParam<CpxGprsTestPeriod>(config).Value.TenMilisecondsToSeconds();
            _testEventsPeriod.LoadValueFrom(testPeriond, defaultIfNotContains: false);

            // Primary server connect to after (in sec)
            double primaryConnectAfter = _memoryMapService.GetParam<CpxServerIntervalBetweenConnectionAttempts>(config).Value.TenMilisecondsToSeconds();
            _primaryIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(primaryConnectAfter, defaultIfNotContains: false);

            _primaryNumberOfConnectionAttempts.Value = _memoryMapService.GetParam<CpxConectionAttemptsBeforeSwichingToServerBackup>(config).Value;

            // Always try to connect GPRS first on primary server
            var globalOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);
            // The stored flag is phrased negatively, so the checkbox shows its inverse;
            // UpdateContext inverts it again when writing.
            _primaryAlwaysTryToConnectToPrimaryServer.Checked = !globalOptions.IsNotConnectPrimaryServerFirstGprs;

            // Backup server connect to after (in sec)
            double backupConnectAfter = _memoryMapService.GetParam<CpxServerBackupIntervalBetweenConnectionAttempts>(config).Value.TenMilisecondsToSeconds();
            // A stored zero is not loaded as a value; the preset TimeElement._p10s is selected
            // instead, and a later save writes that preset back.
            if (backupConnectAfter == 0)
            {
                _backupIntervalBetweenSubsequentConnectionAttempts.SelectedItem = TimeElement._p10s;
            }
            else
            {
                _backupIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(backupConnectAfter, defaultIfNotContains: false);
            }

            // Backup server connect to - Switch to a Primary Server after connection attempts
            var backupSwitch = _memoryMapService.GetParam<CpxConectionAttemptsBeforeSwichingToServerPrimary>(config).Value;
            // For example, a stored 0 shows as
            // CpxConectionAttemptsBeforeSwichingToServerPrimary.Default, and a stored 5 shows as
            // 5.
            _backupNumberOfConnectionAttempts.Value = backupSwitch == 0 ? (long)CpxConectionAttemptsBeforeSwichingToServerPrimary.Default : backupSwitch;

            // Backup server connect to - Disconnect after time before switching to Primary Server
            double backupDisconnectAfter = _memoryMapService.GetParam<CpxDisconnectBackupServerAfterTime>(config).Value.TenMilisecondsToSeconds();
            // As with the backup interval, a stored zero is replaced by the preset
            // TimeElement._4h10m rather than loaded.
            if (backupDisconnectAfter == 0)
            {
                _backupDisconnectAfter.SelectedItem = TimeElement._4h10m;
            }
            else
            {
                _backupDisconnectAfter.LoadValueFrom(backupDisconnectAfter, defaultIfNotContains: false);
            }

            var watchdog = _memoryMapService.GetParam<CpxWatchdogSettingsParam>(config, WatchdogType.Gprs);
            // WatchdogAssistant sets the watchdog checkbox, timeout and reset controls from the
            // single GPRS watchdog parameter.
            WatchdogAssistant.SetWatchdogControls(_isGprsWatchdog, _gprsReactAfterInactivityTime, _resetDevice, watchdog);

            // Runs the toggle action by hand so visibility and BackupServer.IsActive match the
            // Checked value just loaded.
            _backupServerGroup.ChangeStateAction();

            // Is Dual Sim
            var globalOptionsParam = _memoryMapService.GetParam<CpxGlobalOptions>(config);
            // Global options are read again here instead of reusing globalOptions; the dual-SIM
            // flag comes from the config, while the toggle action uses ObservableDevice.IsDualSim.
            DualSimAdjustControls(globalOptionsParam.IsDualSimEnable);

            InitializeApnData(config);
        }

        /// <summary>
        /// Backup APN values load only on dual-SIM hardware; otherwise those items keep whatever
        /// values they already held.
        /// </summary>
        private void InitializeApnData(Application.Core.Domain.MemoryMap.Config config)
        {
            _primaryApnName.Value = _memoryMapService.GetParam<CpxPrimaryNameApn>(config).Value;
            _primaryApnUserId.Value = _memoryMapService.GetParam<CpxPrimaryUseIdApn>(config).Value;
            _primaryApnUserPassword.Value = _memoryMapService.GetParam<CpxPrimaryUserPasswordApn>(config).Value;
            _primaryNetworkParameterDns1.Value = _memoryMapService.GetParam<CpxPrimaryCellularNetworkDns1>(config).Value;
            _primaryNetworkParameterDns2.Value = _memoryMapService.GetParam<CpxPrimaryCellularNetworkDns2>(config).Value;

            if (_context.CurrentContext.Properties.Support.DualSim)
            {
                _backupApnName.Value = _memoryMapService.GetParam<CpxBackupNameApn>(config).Value;
                _backupApnUserId.Value = _memoryMapService.GetParam<CpxBackupUseIdApn>(config).Value;
                _backupApnUserPassword.Value = _memoryMapService.GetParam<CpxBackupUserPasswordApn>(config).Value;
            }
        }

        /// <summary>
        /// Relabels the server headers and connection items for SIM1/SIM2 or primary/backup
        /// wording, sets backup APN visibility, and refreshes _channel from the device's monitoring
        /// channels.
        /// </summary>
        private void DualSimAdjustControls(bool isDualSim)
        {
            if (_context.CurrentContext.Properties.Support.DualSim)
            {
                // The backup APN items show only when dual SIM is enabled in the config and the
                // backup toggle is checked.
                ChangeBackupApnVisibility(isDualSim && _backupServerGroup.Checked);
            }

            if (isDualSim)
            {
                // Inside this branch isDualSim is true, so each conditional picks SIM1 or SIM2. In
                // the else branch it is false, so every conditional there picks string.Empty and
                // the "{0}" placeholder is simply removed.
                _primaryServerGroup.Text = Application.Core.Resources.Resource.SIMServerTemplate.Replace("{0}", (isDualSim ? Application.Core.Resources.Resource.SIM1 : string.Empty));
                _backupServerGroup.Text = Application.Core.Resources.Resource.SIMServerTemplate.Replace("{0}", (isDualSim ? Application.Core.Resources.Resource.SIM2 : string.Empty));
                _connectionPrimaryServerGroup.Text = Application.Core.Resources.Resource.SIMServerTemplate.Replace("{0}", (isDualSim ? Application.Core.Resources.Resource.SIM1 : string.Empty));
                _connectionBackupServerGroup.Text = Application.Core.Resources.Resource.SIMServerTemplate.Replace("{0}", (isDualSim ? Application.Core.Resources.Resource.SIM2 : string.Empty));
                _primaryNumberOfConnectionAttempts.Text = Application.Core.Resources.Resource.SIMNumberOfConnectionAttemptsBeforeSwitchingToBackupServer;
                _backupNumberOfConnectionAttempts.Text = Application.Core.Resources.Resource.SIMNumberOfConnectionAttemptsBeforeSwitchingToPrimaryServer;
                _primaryAlwaysTryToConnectToPrimaryServer.Text = Application.Core.Resources.Resource.SIMAlwaysTryToConnectToPrimaryServerAtFirst;
            }
            else
            {
                _primaryServerGroup.Text = Application.Core.Resources.Resource.PrimaryServerTemplate.Replace("{0}", (isDualSim ? $"({Application.Core.Resources.Resource.SIM1})" : string.Empty));
                _backupServerGroup.Text = Application.Core.Resources.Resource.BackupServerTemplate.Replace("{0}", (isDualSim ? $"({Application.Core.Resources.Resource.SIM2})" : string.Empty));
                _connectionPrimaryServerGroup.Text = Application.Core.Resources.Resource.PrimaryServerTemplate.Replace("{0}", (isDualSim ? $"({Application.Core.Resources.Resource.SIM1})" : string.Empty));
                _connectionBackupServerGroup.Text = Application.Core.Resources.Resource.BackupServerTemplate.Replace("{0}", (isDualSim ? $"({Application.Core.Resources.Resource.SIM2})" : string.Empty));
                _primaryNumberOfConnectionAttempts.Text = Application.Core.Resources.Resource.NumberOfConnectionAttemptsBeforeSwitchingToBackupServer;
                _backupNumberOfConnectionAttempts.Text = Application.Core.Resources.Resource.NumberOfConnectionAttemptsBeforeSwitchingToPrimaryServer;
                _primaryAlwaysTryToConnectToPrimaryServer.Text = Application.Core.Resources.Resource.AlwaysTryToConnectToPrimaryServerAtFirst;
            }
            // SingleOrDefault yields null when the device has no cellular channel and throws if it
            // has more than one.
            _channel = (CellularNetworkChannel)(_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.CellularNetwork));
        }

        /// <summary>
        /// Runs each time the view appears. It refreshes only the dual-SIM labels, the channel
        /// reference and the APN fields from the current config; server, timing and watchdog values
        /// stay as they were last loaded or edited.
        /// </summary>
        public override void ViewAppearing()
        {
            var config = _context.CurrentContext.Config;

            // Is Dual Sim
            var globalOptionsParam = _memoryMapService.GetParam<CpxGlobalOptions>(config);
            DualSimAdjustControls(globalOptionsParam.IsDualSimEnable);

            InitializeApnData(config);
        }

        /// <summary>
        /// Writes the screen's values into device.Config. With validates false, fields are written
        /// even when they fail validation. Global options are read, changed and written back so
        /// that their other settings survive.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!IsShown)
            {
                return;
            }
            // The channel is fetched again so the address and port mirroring below goes to the
            // device's current cellular channel.
            _channel = (CellularNetworkChannel)(_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.CellularNetwork));

            var config = device.Config;

            // Primary server
            if (_context.ObservableDevice.MonitoringChannels.Count(e => e.Type == ChannelType.CellularNetwork) > 0)
            {
                // The primary address and port are checked as a pair: if either fails, neither is
                // written and the map keeps its previous values.
                if (!validates || ValidatorAssistant.AllFieldsValidates(_primaryAddress, _primaryPortNumber))
                {
                    _memoryMapService.SetParam<CpxCellularNetworkPrimaryServerAddress>(config, _primaryAddress.Value);
                    // Ports are saved normalised, so "0080" is stored as "80", and an empty field
                    // is stored as "".
                    _memoryMapService.SetParam<CpxCellularNetworkPrimaryServerPortNumber>(config, string.IsNullOrEmpty(_primaryPortNumber.Value) ? "" : long.Parse(_primaryPortNumber.Value).ToString());
                    _channel.PrimaryServer.Address = _primaryAddress.Value;
                    _channel.PrimaryServer.Port = _primaryPortNumber.Value;
                }
            }
            else
            {
                // With no cellular monitoring channel, the primary address and port are blanked in
                // the map whatever the screen shows.
                _memoryMapService.SetParam<CpxCellularNetworkPrimaryServerAddress>(config, string.Empty);
                _memoryMapService.SetParam<CpxCellularNetworkPrimaryServerPortNumber>(config, string.Empty);
            }

            // Primary APN
            _memoryMapService.SetParam<CpxPrimaryNameApn>(config, _primaryApnName.ObservableValue);
            // The APN name and user id are saved from ObservableValue, while the password and DNS
            // fields are saved from Value; all five are written without validation.
            _memoryMapService.SetParam<CpxPrimaryUseIdApn>(config, _primaryApnUserId.ObservableValue);
            _memoryMapService.SetParam<CpxPrimaryUserPasswordApn>(config, _primaryApnUserPassword.Value);
            _memoryMapService.SetParam<CpxPrimaryCellularNetworkDns1>(config, _primaryNetworkParameterDns1.Value);
            _memoryMapService.SetParam<CpxPrimaryCellularNetworkDns2>(config, _primaryNetworkParameterDns2.Value);

            // IsActive follows the toggle even when the backup address or port below fails
            // validation.
            _channel.BackupServer.IsActive = _backupServerGroup.Checked;
            // IP or DNS
            if (!validates || ValidatorAssistant.FieldValidates(_backupAddress))
            {
                // Unlike the primary pair, the backup address and port are validated and written
                // independently, so a valid address is saved even if the port is rejected.
                _memoryMapService.SetParam<CpxGprsServerBackupAddress>(config, _backupServerGroup.Checked ? _backupAddress.Value : "");
                _channel.BackupServer.Address = _backupAddress.Value;
            }
            // GPRS port
            if (!validates || ValidatorAssistant.FieldValidates(_backupPortNumber))
            {
                // Uses the same normalisation as the primary port, so "0080" is saved as "80" and
                // an empty field as "".
                _memoryMapService.SetParam<CpxGprsServerBackupPortNumber>(config, string.IsNullOrEmpty(_backupPortNumber.Value) ? "" : long.Parse(_backupPortNumber.Value).ToString());
                _channel.BackupServer.Port = _backupPortNumber.Value;
            }

            // Backup APN values are written only on dual-SIM hardware, matching the load in
            // InitializeApnData.
            if (_context.CurrentContext.Properties.Support.DualSim)
            {
                _memoryMapService.SetParam<CpxBackupNameApn>(config, _backupApnName.ObservableValue);
                _memoryMapService.SetParam<CpxBackupUseIdApn>(config, _backupApnUserId.ObservableValue);
                _memoryMapService.SetParam<CpxBackupUserPasswordApn>(config, _backupApnUserPassword.Value);
            }

            // Connection
            double testEventsPeriod = _testEventsPeriod.SelectedValueInCustomValueType.Value;
            // The selected value in seconds is converted back to the stored unit and cast to uint,
            // the reverse of the conversion in Initialize.
            _memoryMapService.SetParam<CpxGprsTestPeriod>(config, ((uint)testEventsPeriod.SecondsToTenMiliseconds()));

            double primaryConnectAfter = _primaryIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<CpxServerIntervalBetweenConnectionAttempts>(config, ((uint)primaryConnectAfter.SecondsToTenMiliseconds()));

            // The slider value is cast directly; its 1..100 range keeps the cast positive.
            _memoryMapService.SetParam<CpxConectionAttemptsBeforeSwichingToServerBackup>(config, (uint)_primaryNumberOfConnectionAttempts.Value);

            var globalOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);
            // The stored flag is the negation of the checkbox, matching the inversion in
            // Initialize.
            globalOptions.IsNotConnectPrimaryServerFirstGprs = !_primaryAlwaysTryToConnectToPrimaryServer.Checked;
            _memoryMapService.SetParam(config, globalOptions);

            double backupConnectAfter = _backupIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
            // A backup interval that was loaded as the TimeElement._p10s preset is saved as that
            // preset's value, so a stored zero does not come back as zero.
            _memoryMapService.SetParam<CpxServerBackupIntervalBetweenConnectionAttempts>(config, ((uint)backupConnectAfter.SecondsToTenMiliseconds()));

            _memoryMapService.SetParam<CpxConectionAttemptsBeforeSwichingToServerPrimary>(config, (uint)_backupNumberOfConnectionAttempts.Value);

            double backupDisconnectAfter = _backupDisconnectAfter.SelectedValueInCustomValueType.Value;
            // Uses the same seconds-to-storage conversion as the other time items; the 4h10m
            // preset chosen for a stored zero is saved as its own value.
            _memoryMapService.SetParam<CpxDisconnectBackupServerAfterTime>(config, ((uint)backupDisconnectAfter.SecondsToTenMiliseconds()));

            // WatchdogAssistant builds the settings, timeout and options parameters for the GPRS
            // watchdog from the checkbox, time item and reset checkbox.
            var watchdog = WatchdogAssistant.GetWatchdogParams<CpxWatchdogSettingsParam, CpxWatchdogTimeoutParam, CpxWatchdogOptionsParam>(WatchdogType.Gprs, _isGprsWatchdog, _gprsReactAfterInactivityTime, _resetDevice);
            _memoryMapService.SetParam(config, watchdog);

            _logger.Info($"{this} updated context");
        }

        /// <summary>
        /// Handles clear requests for any device named in the message. A null ChannelsToClear makes
        /// the null-conditional yield null, the == true test then fails, and nothing is cleared.
        /// </summary>
        private void ClearChannelFromMap(ClearChannelFromMapMessage message)
        {
            if (message.ChannelsToClear?.Contains(ChannelType) == true)
            {
                ClearChannelFromMap(message.Device);
            }
        }

        /// <summary>
        /// Resets the priority to 0 and blanks both server addresses and ports. APN, timing and
        /// watchdog values stay in the map, and IsShown is not checked.
        /// </summary>
        private void ClearChannelFromMap(IDevice device)
        {
            _memoryMapService.SetParam<CpxCellularNetworkPriority>(device.Config, 0);
            _memoryMapService.SetParam<CpxCellularNetworkPrimaryServerAddress>(device.Config, String.Empty);
            _memoryMapService.SetParam<CpxCellularNetworkPrimaryServerPortNumber>(device.Config, String.Empty);
            _memoryMapService.SetParam<CpxGprsServerBackupAddress>(device.Config, String.Empty);
            _memoryMapService.SetParam<CpxGprsServerBackupPortNumber>(device.Config, String.Empty);
        }
    }
}
