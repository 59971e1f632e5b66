/*
 * Backs the cellular-network settings page with a tree of list-item models that is filled from the
 * device configuration and written back into the memory map. The constructor creates every item,
 * nests them in InitializeGroups, wires cross-field reactions in AddActions and subscribes to
 * messenger messages for loading, validation, search and clearing. ViewAppearing fetches the GPRS
 * monitoring channel into _channel and sets labels and visibility from the device's dual-SIM
 * state. The address and port handlers and SetBackupServerParamsVisibility write into _channel, so
 * it must be fetched before they act on live data. Saving, validation and search do nothing while
 * IsShown is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using MvvmCross.Plugin.Messenger;
using Application.Core.Utils;
using Application.Core.Models;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.MvvmApp.Messages;
using static Application.Core.Models.TimeValue;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.MvvmApp.Utils;
using VALNOTEC.Config.Two.Core.Utils;
using Application.Core.DataContext;
using Application.Core.Domain.MemoryMap;
using Application.Core.Interfaces;
using Application.Core.Services;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
using Application.Core.Domain.Device;
using Application.Core.Resources;
using Application.Core.Factories;
using Application.Core.Domain.Monitoring;
using Application.Core.MvvmApp.Models;
using VALNOTEC.Config.Two.Core.Messages.ConfigurationMessages;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// ChannelType fixes this page to the GPRS channel kind, which ClearChannelFromMap matches
    /// against. UpdateContext is the step that copies the page back into a device's configuration.
    /// </summary>
    public class CellularNetworkTransmitterViewModel : BaseViewModel, IConnectionChannel, IContextUpdater
    {
        /// <summary>
        /// The three top-level groups are settable properties so the view can bind to them. Every
        /// other item field is readonly and reaches the view only by being nested under one of
        /// these groups.
        /// </summary>
        private GroupListItemModel _serversGroup;
        private GroupListItemModel _connectionServerGroup;
        private GroupListItemModel _linkControlServerGroup;
        private readonly HeaderListItemModel _primaryServerGroup;
        private readonly TextListItemModel _primaryAddress;
        private readonly TextNumericPortListItemModel _primaryPortNumber;
        private readonly HeaderListItemModel _primaryApnGroup;
        private readonly TextListItemModel _primaryApnName;
        private readonly TextListItemModel _primaryApnUserId;
        private readonly TextListItemModel _networkParameterDns1;
        private readonly TextListItemModel _networkParameterDns2;
        private readonly PasswordTextListItemModel _primaryApnUserPassword;
        /// <summary>
        /// A checkable header, not a plain one. Its Checked state decides whether the backup
        /// address, port, APN fields and backup connection settings are shown, and it sets
        /// BackupServer.IsActive on the channel.
        /// </summary>
        private readonly CheckableListItemModel _backupServerGroup;
        private readonly TextListItemModel _backupAddress;
        private readonly TextNumericPortListItemModel _backupPortNumber;
        /// <summary>
        /// Each time combo offers preset elements from TimeElementFactory plus a custom value in
        /// seconds, limited by the Min and Max of its CustomValueSelector.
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
        /// The watchdog checkbox owns the inactivity-time combo and the reset option as child
        /// items, so the view shows them under it.
        /// </summary>
        private readonly CheckableListItemModel _isGprsWatchdog;
        private readonly ComboBoxTimeItemModel _gprsReactAfterInactivityTime;
        private readonly CheckableListItemModel _resetDevice;
        private readonly HeaderListItemModel _backupApnGroup;
        private readonly TextListItemModel _backupApnName;
        private readonly TextListItemModel _backupApnUserId;
        private readonly PasswordTextListItemModel _backupApnUserPassword;
        /// <summary>
        /// Not readonly: replaced with the device's GPRS monitoring channel in ViewAppearing and
        /// UpdateContext. The address and port change handlers copy edits into whichever instance
        /// it holds at that moment.
        /// </summary>
        private CellularNetworkChannel _channel;
        private readonly IMemoryMapService _memoryMapService;
        private readonly IDataContext _context;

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
        /// Gates Search, Validate and UpdateContext, so a page that is not shown neither
        /// contributes results nor saves. It is set only from outside this class.
        /// </summary>
        public bool IsShown { get; set; }

        public ChannelType ChannelType => ChannelType.CellularNetwork;

        /// <summary>
        /// Field order matters here: _memoryMapService and _context are assigned before
        /// InitializeGroups, which reads _context.CurrentContext to decide whether DNS and backup
        /// APN items are added.
        /// </summary>
        public CellularNetworkTransmitterViewModel(
            IMemoryMapService memoryMapService,
            IDataContext context)
        {
            _serversGroup = new GroupListItemModel
            {
                Text = Resource.Servers
            };
            _connectionServerGroup = new GroupListItemModel
            {
                Text = Resource.Connection
            };
            _linkControlServerGroup = new GroupListItemModel
            {
                Text = Resource.CommunicationStability
            };
            _primaryServerGroup = new HeaderListItemModel
            {
                Text = Resource.PrimaryServer,
            };
            // The address is limited to Settings.MAX_IP_ADDRESS_SIZE characters and checked with
            // Functions.IsValidBasicText. It is one of the four fields Validate reports.
            _primaryAddress = new TextListItemModel(Settings.MAX_IP_ADDRESS_SIZE)
            {
                Text = Resource.Address,
                ValueRegexAction = Functions.IsValidBasicText,
                Hint = Resource.ServerAddressHint,
            };
            _primaryApnGroup = new HeaderListItemModel
            {
                Text = Resource.APNParameters
            };
            _primaryApnName = new TextListItemModel(Settings.MAX_IP_ADDRESS_SIZE)
            {
                Text = Resource.APN,
                Hint = Resource.APNNameHint
            };
            _primaryApnUserId = new TextListItemModel(Settings.MAX_IP_ADDRESS_SIZE)
            {
                Text = Resource.UserId,
                Hint = Resource.APNUserIdHint
            };
            _networkParameterDns1 = new TextListItemModel(Settings.MAX_IP_ADDRESS_SIZE)
            {
                Text = Resource.DNS1,
                Hint = Resource.DNS1Hint,
            };
            _networkParameterDns2 = new TextListItemModel(Settings.MAX_IP_ADDRESS_SIZE)
            {
                Text = Resource.DNS2,
                Hint = Resource.DNS2Hint,
            };
            // The backup header is a checkbox rather than a HeaderListItemModel, because its state
            // switches the backup settings on and off.
            _backupServerGroup = new CheckableListItemModel
            {
                Text = Resource.BackupServer
            };
            _backupAddress = new TextListItemModel(Settings.MAX_IP_ADDRESS_SIZE)
            {
                Text = Resource.Address,
                ValueRegexAction = Functions.IsValidBasicText,
                Hint = Resource.ServerAddressHint,
            };
            // Test period presets come from TestEventsPeriodCellularElements. A custom value is
            // entered in seconds between the cellular test-period minimum and maximum from
            // Settings.
            _testEventsPeriod = new ComboBoxTimeItemModel
            {
                Text = Resource.TestEventsPeriod,
                ComboBoxItems = TimeElementFactory.TestEventsPeriodCellularElements.Cast<object>().ToList(),
                CustomValueSelector = new NumericListItemModel
                {
                    Text = Resource.TestEventsPeriod,
                    Min = Settings.MIN_TIME_TEST_EVENTS_PERIOD_CELLULAR_NETWORK,
                    Max = Settings.MAX_TIME_TEST_EVENTS_PERIOD_CELLULAR_NETWORK,
                    Sufix = Resource.UnitSecondSufix,
                },
                CustomValueType = TimeType.Second
            };
            _connectionPrimaryServerGroup = new HeaderListItemModel
            {
                Text = Resource.PrimaryServer,
            };
            _primaryIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel
            {
                Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
                ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalCellularElements.Cast<object>().ToList(),
                CustomValueSelector = new NumericListItemModel
                {
                    Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
                    Min = Settings.MIN_TIME_BETWEEN_CONNECTION_ATTEMPTS_CELLULAR_NETWORK,
                    Max = Settings.MAX_TIME_BETWEEN_CONNECTION_ATTEMPTS_CELLULAR_NETWORK,
                    Sufix = Resource.UnitSecondSufix,
                },
                CustomValueType = TimeType.Second
            };
            // Slider range is fixed by the GPRS primary-server attempt limits in Settings.
            // Initialize writes the stored count directly into Value.
            _primaryNumberOfConnectionAttempts = new SliderListItemModel
            {
                Text = Resource.SIMNumberOfConnectionAttemptsBeforeSwitchingToBackupServer,
                Min = Settings.MIN_CONNECTION_ATTEMPTS_PRIMARY_SERVER_GPRS,
                Max = Settings.MAX_CONNECTION_ATTEMPTS_PRIMARY_SERVER_GPRS,
            };
            _primaryAlwaysTryToConnectToPrimaryServer = new CheckableListItemModel
            {
                Text = Resource.SIMAlwaysTryToConnectToPrimaryServerAtFirst
            };
            // Starts hidden. It becomes visible only through SetBackupServerParamsVisibility when
            // the backup checkbox is checked.
            _connectionBackupServerGroup = new HeaderListItemModel
            {
                Text = Resource.BackupServer,
                IsVisible = false
            };
            _backupIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel
            {
                Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
                ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalCellularElements.Cast<object>().ToList(),
                CustomValueSelector = new NumericListItemModel
                {
                    Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
                    Min = Settings.MIN_TIME_BETWEEN_CONNECTION_ATTEMPTS_CELLULAR_NETWORK,
                    Max = Settings.MAX_TIME_BETWEEN_CONNECTION_ATTEMPTS_CELLULAR_NETWORK,
                    Sufix = Resource.UnitSecondSufix,
                },
                CustomValueType = TimeType.Second
            };
            _backupNumberOfConnectionAttempts = new SliderListItemModel
            {
                Text = Resource.SIMNumberOfConnectionAttemptsBeforeSwitchingToPrimaryServer,
                Min = Settings.MIN_CONNECTION_ATTEMPTS_PRIMARY_SERVER_BACKUP_GPRS,
                Max = Settings.MAX_CONNECTION_ATTEMPTS_PRIMARY_SERVER_BACKUP_GPRS,
            };
            // Also starts hidden. Its selection is tied to the always-try-primary checkbox by the
            // handlers in AddActions.
            _backupDisconnectAfter = new ComboBoxTimeItemModel
            {
                Text = Resource.DisconnectAfter,
                ComboBoxItems = TimeElementFactory.BackupServerDisconnectTimeElements.Cast<object>().ToList(),
                CustomValueSelector = new NumericListItemModel
                {
                    Text = Resource.DisconnectAfter,
                    Min = Settings.MIN_DISCONNECT_TIMEFROM_BACKUP_SERVER,
                    Max = Settings.MAX_DISCONNECT_TIMEFROM_BACKUP_SERVER,
                    Sufix = Resource.UnitSecondSufix,
                },
                IsVisible = false,
                CustomValueType = TimeType.Second
            };
            _isGprsWatchdog = new CheckableListItemModel
            {
                Text = Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG,
            };
            // Unlike the other time combos, this one has no custom selector, so only
            // WatchdogElements presets can be chosen. Its custom value type is Hundredth rather
            // than Second.
            _gprsReactAfterInactivityTime = new ComboBoxTimeItemModel
            {
                Text = Resource.AfterTime,
                ComboBoxItems = TimeElementFactory.WatchdogElements.Cast<object>().ToList(),
                CustomValueType = TimeType.Hundredth
            };
            _resetDevice = new CheckableListItemModel
            {
                Text = Resource.DeviceReset,
            };
            _backupApnGroup = new HeaderListItemModel
            {
                Text = Resource.APNParameters
            };
            // The backup APN fields take the same length limit as the primary ones but set no
            // hints.
            _backupApnName = new TextListItemModel(Settings.MAX_IP_ADDRESS_SIZE)
            {
                Text = Resource.APN
            };
            _backupApnUserId = new TextListItemModel(Settings.MAX_IP_ADDRESS_SIZE)
            {
                Text = Resource.UserId
            };
            _memoryMapService = memoryMapService;
            _context = context;

            Title = Resource.CellularNetwork;

            // The password and port items take the base class's _messenger, the same instance used
            // for the subscriptions at the end of the constructor.
            _primaryApnUserPassword = new PasswordTextListItemModel(Settings.MAX_IP_ADDRESS_SIZE, _messenger)
            {
                Text = Resource.UserPassword,
                CanPeek = true,
                IsNumericOnly = false,
                Hint = Resource.EnterPassword
            };
            // The port is held as text of at most MAX_PORT_NUMBER_SIZE characters and checked with
            // Functions.IsValidPort. Initialize and UpdateContext convert it through long to
            // normalise it.
            _primaryPortNumber = new TextNumericPortListItemModel(Settings.MAX_PORT_NUMBER_SIZE, _messenger)
            {
                Text = Resource.Port,
                ValueRegexAction = Functions.IsValidPort,
                Hint = Resource.PortNumberHint
            };
            _backupPortNumber = new TextNumericPortListItemModel(Settings.MAX_PORT_NUMBER_SIZE, _messenger)
            {
                Text = Resource.Port,
                ValueRegexAction = Functions.IsValidPort,
                Hint = Resource.PortNumberHint
            };
            _backupApnUserPassword = new PasswordTextListItemModel(Settings.MAX_IP_ADDRESS_SIZE, _messenger)
            {
                Text = Resource.UserPassword,
                CanPeek = true,
                IsNumericOnly = false,
                Hint = Resource.EnterPassword
            };
            // A detached channel, so the change handlers have a target before ViewAppearing swaps
            // in the device's real GPRS channel.
            _channel = new CellularNetworkChannel();
            // InitializeGroups builds the item tree and AddActions then attaches handlers to items
            // already in it.
            InitializeGroups();
            AddActions();
            // MvvmCross Messenger keeps a subscription only while its token is held, so every
            // token is stored in _subscriptionTokens.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            // Clearing runs for any device in the message, independent of IsShown.
            _subscriptionTokens.Add(_messenger.Subscribe<ClearChannelFromMapMessage>(ClearChannelFromMap));
        }

        /// <summary>
        /// Collects matches from the three top-level groups into one result group headed by the
        /// page title. SearchAssistant receives this view model as the owner of each match.
        /// </summary>
        private void Search(SearchMessage message)
        {
            if (!IsShown) return;
            var searchElementsGroup = new SearchedElementsGroup
            {
                Header = Title
            };
            SearchAssistant.AddGroup(this, _serversGroup, searchElementsGroup, message.SearchText);
            SearchAssistant.AddGroup(this, _connectionServerGroup, searchElementsGroup, message.SearchText);
            SearchAssistant.AddGroup(this, _linkControlServerGroup, searchElementsGroup, message.SearchText);
            // The result group is always appended to the message once the page is shown, after the
            // three AddGroup calls have filled it.
            message.SearchElementsGroups.Add(searchElementsGroup);
        }

        /// <summary>
        /// The APN header and its three fields always change visibility together, so the backup APN
        /// section never appears partly hidden.
        /// </summary>
        private void ChangeBackupApnVisibility(bool isVisible)
        {
            _backupApnGroup.IsVisible = isVisible;
            _backupApnName.IsVisible = isVisible;
            _backupApnUserId.IsVisible = isVisible;
            _backupApnUserPassword.IsVisible = isVisible;
        }

        /// <summary>
        /// Only the primary and backup address and port are checked. Each wrong field is reported
        /// under a path made of the page title and the server name, with this view model as owner.
        /// </summary>
        private void Validate(ValidateMessage message)
        {
            if (!IsShown) return;
            message.AddIfWrong(_primaryAddress, $"{Resource.CellularNetwork} -> {Resource.PrimaryServer}", this);
            message.AddIfWrong(_primaryPortNumber, $"{Resource.CellularNetwork} -> {Resource.PrimaryServer}", this);
            message.AddIfWrong(_backupAddress, $"{Resource.CellularNetwork} -> {Resource.BackupServer}", this);
            message.AddIfWrong(_backupPortNumber, $"{Resource.CellularNetwork} -> {Resource.BackupServer}", this);
        }

        private void AddActions()
        {
            // Toggling the backup checkbox reruns the full visibility switch, which also sets
            // BackupServer.IsActive on the current channel.
            _backupServerGroup.ChangeStateAction = () =>
            {
                SetBackupServerParamsVisibility(_backupServerGroup.Checked);
            };
            // Invariant kept by this handler and the next: disconnect-after may differ from
            // Off_1_254 only while always-try-primary is checked. Unchecking the box forces
            // disconnect-after back to Off_1_254.
            _primaryAlwaysTryToConnectToPrimaryServer.ChangeStateAction = () =>
            {
                if (!_primaryAlwaysTryToConnectToPrimaryServer.CheckedObservable && !_backupDisconnectAfter.SelectedValueObservable.Equals(TimeElement.Off_1_254))
                {
                    _backupDisconnectAfter.SelectedItem = TimeElement.Off_1_254;
                }
            };
            // The reverse direction: picking any disconnect-after item other than Off_1_254 checks
            // always-try-primary. The two handlers cannot loop, because after either forced change
            // the other handler's condition is already false.
            _backupDisconnectAfter.ChangeStateAction = () =>
            {
                if (!_backupDisconnectAfter.SelectedValueObservable.Equals(TimeElement.Off_1_254) && !_primaryAlwaysTryToConnectToPrimaryServer.CheckedObservable)
                {
                    _primaryAlwaysTryToConnectToPrimaryServer.CheckedObservable = true;
                }
            };
            // Address and port edits are copied into _channel immediately, so the channel holds
            // the latest values before UpdateContext saves them.
            _primaryAddress.ChangeStateAction = () => _channel.PrimaryServer.Address = _primaryAddress.Value;
            _primaryPortNumber.ChangeStateAction = () => _channel.PrimaryServer.Port = _primaryPortNumber.Value;
            _backupAddress.ChangeStateAction = () => _channel.BackupServer.Address = _backupAddress.Value;
            _backupPortNumber.ChangeStateAction = () => _channel.BackupServer.Port = _backupPortNumber.Value;
        }

        /// <summary>
        /// Builds the nested item tree: servers (primary with APN, backup), connection (test
        /// period, primary and backup timings) and link control (watchdog). Optional items are
        /// added only where the current context supports them.
        /// </summary>
        private void InitializeGroups()
        {
            _primaryApnGroup.Items = new List<ListItemModel>
            {
                _primaryApnName,
                _primaryApnUserId,
                _primaryApnUserPassword
            };
            _backupApnGroup.Items = new List<ListItemModel>
            {
                _backupApnName,
                _backupApnUserId,
                _backupApnUserPassword
            };
            // DNS fields sit at the end of the primary APN group and exist only when the context
            // supports DNS. Initialize and UpdateContext apply the same condition.
            if (_context.CurrentContext.Properties.Support.DNS)
            {
                _primaryApnGroup.Items.Add(_networkParameterDns1);
                _primaryApnGroup.Items.Add(_networkParameterDns2);
            }

            _primaryServerGroup.Items = new List<ListItemModel>
            {
                _primaryAddress,
                _primaryPortNumber,
                _primaryApnGroup,
            };
            _backupServerGroup.Items = new List<ListItemModel>
            {
                _backupAddress,
                _backupPortNumber,
            };
            // Backup APN settings are offered only in dual-SIM capable contexts. Without that
            // support the backup server has just an address and a port.
            if (_context.CurrentContext.Properties.Support.DualSim)
            {
                _backupServerGroup.Items.Add(_backupApnGroup);
            }
            _connectionPrimaryServerGroup.Items = new List<ListItemModel>
            {
                _primaryIntervalBetweenSubsequentConnectionAttempts,
                _primaryNumberOfConnectionAttempts,
                _primaryAlwaysTryToConnectToPrimaryServer
            };
            _connectionBackupServerGroup.Items = new List<ListItemModel>
            {
                _backupIntervalBetweenSubsequentConnectionAttempts,
                _backupNumberOfConnectionAttempts,
                _backupDisconnectAfter
            };
            ServersGroup.Items = new List<ListItemModel>
            {
                _primaryServerGroup,
                _backupServerGroup,
            };
            ConnectionGroup.Items = new List<ListItemModel>
            {
                _testEventsPeriod,
                _connectionPrimaryServerGroup,
                _connectionBackupServerGroup,
            };
            // The watchdog options become children of the watchdog checkbox, not direct members of
            // the link-control group.
            _isGprsWatchdog.Items = new List<ListItemModel>
            {
                _gprsReactAfterInactivityTime,
                _resetDevice
            };
            LinkControlGroup.Items = new List<ListItemModel>
            {
                _isGprsWatchdog
            };
        }

        /// <summary>
        /// Two separate flags are used. Support.DualSim says whether the context supports dual SIM
        /// at all, and ObservableDevice.IsDualSim says whether this device is dual-SIM.
        /// </summary>
        public override void ViewAppearing()
        {
            var isDualSim = _context.ObservableDevice.IsDualSim;
            if (_context.CurrentContext.Properties.Support.DualSim)
            {
                // Backup APN fields show only on a dual-SIM device with the backup server enabled.
                // SetBackupServerParamsVisibility below applies the same rule again.
                ChangeBackupApnVisibility(isDualSim && _backupServerGroup.Checked);
            }
            // On a dual-SIM device the server headers use the SIM template with Resource.SIM1 for
            // primary and Resource.SIM2 for backup, and the SIM-specific attempt labels. Inside
            // this branch isDualSim is true, so each ternary yields the SIM resource.
            if (isDualSim)
            {
                _primaryServerGroup.Text = Resource.SIMServerTemplate.Replace("{0}", isDualSim ? Resource.SIM1 : string.Empty);
                _backupServerGroup.Text = Resource.SIMServerTemplate.Replace("{0}", isDualSim ? Resource.SIM2 : string.Empty);
                _connectionPrimaryServerGroup.Text = Resource.SIMServerTemplate.Replace("{0}", isDualSim ? Resource.SIM1 : string.Empty);
                _connectionBackupServerGroup.Text = Resource.SIMServerTemplate.Replace("{0}", isDualSim ? Resource.SIM2 : string.Empty);
                _primaryNumberOfConnectionAttempts.Text = Resource.SIMNumberOfConnectionAttemptsBeforeSwitchingToBackupServer;
                _backupNumberOfConnectionAttempts.Text = Resource.SIMNumberOfConnectionAttemptsBeforeSwitchingToPrimaryServer;
                _primaryAlwaysTryToConnectToPrimaryServer.Text = Resource.SIMAlwaysTryToConnectToPrimaryServerAtFirst;
            }
            else
            {
                // Here isDualSim is false, so every ternary yields an empty string and "{0}" in
                // the primary and backup templates is simply removed.
                _primaryServerGroup.Text = Resource.PrimaryServerTemplate.Replace("{0}", isDualSim ? $"({Resource.SIM1})" : string.Empty);
                _backupServerGroup.Text = Resource.BackupServerTemplate.Replace("{0}", isDualSim ? $"({Resource.SIM2})" : string.Empty);
                _connectionPrimaryServerGroup.Text = Resource.PrimaryServerTemplate.Replace("{0}", isDualSim ? $"({Resource.SIM1})" : string.Empty);
                _connectionBackupServerGroup.Text = Resource.BackupServerTemplate.Replace("{0}", isDualSim ? $"({Resource.SIM2})" : string.Empty);
                _primaryNumberOfConnectionAttempts.Text = Resource.NumberOfConnectionAttemptsBeforeSwitchingToBackupServer;
                _backupNumberOfConnectionAttempts.Text = Resource.NumberOfConnectionAttemptsBeforeSwitchingToPrimaryServer;
                _primaryAlwaysTryToConnectToPrimaryServer.Text = Resource.AlwaysTryToConnectToPrimaryServerAtFirst;
            }
            // Replaces the placeholder channel with the device's GPRS monitoring channel.
            // SingleOrDefault throws if the device lists more than one GPRS channel.
            _channel = (CellularNetworkChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.CellularNetwork);
            // Reapplied after the swap so the newly fetched channel gets BackupServer.IsActive
            // from the checkbox.
            SetBackupServerParamsVisibility(_backupServerGroup.Checked);
        }

        /// <summary>
        /// Single switch for everything backup-related: the channel's BackupServer.IsActive, the
        /// backup address and port, the backup APN fields on dual-SIM devices, and the backup
        /// connection header and timings.
        /// </summary>
        private void SetBackupServerParamsVisibility(bool isBackupServer)
        {
            _channel.BackupServer.IsActive = isBackupServer;
            _backupAddress.IsVisible = isBackupServer;
            _backupPortNumber.IsVisible = isBackupServer;
            if (_context.CurrentContext.Properties.Support.DualSim)
            {
                ChangeBackupApnVisibility(isBackupServer && _context.ObservableDevice.IsDualSim);
            }

            _connectionBackupServerGroup.IsVisible = isBackupServer;
            // The primary-side attempt count and always-try-primary option are hidden along with
            // the backup settings when no backup server is enabled.
            _primaryNumberOfConnectionAttempts.IsVisible = isBackupServer;
            _primaryAlwaysTryToConnectToPrimaryServer.IsVisible = isBackupServer;
            _backupIntervalBetweenSubsequentConnectionAttempts.IsVisible = isBackupServer;
            _backupNumberOfConnectionAttempts.IsVisible = isBackupServer;
            _backupDisconnectAfter.IsVisible = isBackupServer;

        }

        /// <summary>
        /// Fills every item from the current context's configuration, whatever the message holds.
        /// The backup checkbox is set only after the backup address has been loaded, because it is
        /// derived from it.
        /// </summary>
        public void Initialize(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;
            _primaryAddress.Value = _memoryMapService.GetParam<TransmitterCellularNetworkPrimaryServerAddress>(config).Value;
            // The stored port is parsed and printed again, so a stored "0080" shows as "80". Text
            // that is not a whole number shows as an empty field.
            _primaryPortNumber.Value = long.TryParse(_memoryMapService.GetParam<TransmitterCellularNetworkPrimaryServerPortNumber>(config).Value, out var value) ? value.ToString() : string.Empty;
            _primaryApnName.Value = _memoryMapService.GetParam<TransmitterPrimaryNameApn>(config).Value;
            _primaryApnUserId.Value = _memoryMapService.GetParam<TransmitterPrimaryUseIdApn>(config).Value;
            _primaryApnUserPassword.Value = _memoryMapService.GetParam<TransmitterPrimaryUserPasswordApn>(config).Value;
            // Without DNS support the DNS items are not loaded and keep whatever values they had.
            if (_context.CurrentContext.Properties.Support.DNS)
            {
                _networkParameterDns1.Value = _memoryMapService.GetParam<TransmitterCellularNetworkNetworkParametersDns1>(config).Value;
                _networkParameterDns2.Value = _memoryMapService.GetParam<TransmitterCellularNetworkNetworkParametersDns2>(config).Value;

            }

            _backupAddress.Value = _memoryMapService.GetParam<TransmitterGprsServerBackupAddress>(config).Value;
            _backupPortNumber.Value = long.TryParse(_memoryMapService.GetParam<TransmitterGprsServerBackupPortNumber>(config).Value, out var valueBackup) ? valueBackup.ToString() : string.Empty;
            if (_context.CurrentContext.Properties.Support.DualSim)
            {
                _backupApnName.Value = _memoryMapService.GetParam<TransmitterBackupNameApn>(config).Value;
                _backupApnUserId.Value = _memoryMapService.GetParam<TransmitterBackupUseIdApn>(config).Value;
                _backupApnUserPassword.Value = _memoryMapService.GetParam<TransmitterBackupUserPasswordApn>(config).Value;
            }
            // The backup server counts as enabled exactly when a backup address is stored, so an
            // empty address loads with the checkbox unchecked.
            _backupServerGroup.Checked = _backupAddress.Value != string.Empty;

            // Stored timings go through TenMilisecondsToSeconds on load. UpdateContext applies
            // SecondsToTenMiliseconds on save, so the two conversions must stay paired.
            var testEventPeriodValue = _memoryMapService.GetParam<TransmitterGprsTestPeriod>(config).Value.TenMilisecondsToSeconds();
            _testEventsPeriod.LoadValueFrom(testEventPeriodValue, false);

            var subsequentConnectionsInterval = _memoryMapService.GetParam<TransmitterServerIntervalBetweenConnectionAttempts>(config).Value.TenMilisecondsToSeconds();
            _primaryIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(subsequentConnectionsInterval, false);

            _primaryNumberOfConnectionAttempts.Value = _memoryMapService.GetParam<TransmitterConectionAttemptsBeforeSwichingToServerBackup>(config).Value;

            var transmitterGlobalOption = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);
            // Always-try-primary is one flag inside the shared TransmitterGlobalOptions parameter,
            // not a parameter of its own.
            _primaryAlwaysTryToConnectToPrimaryServer.Checked = transmitterGlobalOption.IsConnectPrimaryServerFirstGprs;

            var subsequentConnectionsIntervalBackup = _memoryMapService.GetParam<TransmitterServerBackupIntervalBetweenConnectionAttempts>(config).Value.TenMilisecondsToSeconds();
            // A stored backup interval of zero selects the Min_1_70 preset instead of being loaded
            // as a custom value of zero.
            if (subsequentConnectionsIntervalBackup == 0)
            {
                _backupIntervalBetweenSubsequentConnectionAttempts.SelectedItem = TimeElement.Min_1_70;
            }
            else
            {
                _backupIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(subsequentConnectionsIntervalBackup, false);
            }

            var numberOfConnectionAttemptsPrimaryServer = _memoryMapService.GetParam<TransmitterConectionAttemptsBeforeSwichingToServerPrimary>(config).Value;
            // A stored attempt count of zero is replaced by
            // TransmitterConectionAttemptsBeforeSwichingToServerPrimary.Default, so the slider
            // never starts at zero from an empty map.
            _backupNumberOfConnectionAttempts.Value = numberOfConnectionAttemptsPrimaryServer == 0 ? TransmitterConectionAttemptsBeforeSwichingToServerPrimary.Default : numberOfConnectionAttemptsPrimaryServer;

            var disconnectBackupServerAfter = _memoryMapService.GetParam<TransmitterDisconnectBackupServerAfterTime>(config).Value.TenMilisecondsToSeconds();
            // Zero for disconnect-after selects Off_1_254. Any other stored value is loaded
            // through LoadValueFrom.
            if (disconnectBackupServerAfter == 0)
            {
                _backupDisconnectAfter.SelectedItem = TimeElement.Off_1_254;
            }
            else
            {
                _backupDisconnectAfter.LoadValueFrom(disconnectBackupServerAfter, false);
            }

            // The GPRS watchdog settings are read as one parameter, and SetWatchdogControls
            // spreads them over the checkbox, the inactivity-time combo and the reset option.
            var watchdogAppParams = _memoryMapService.GetParam<TransmitterWatchdogSettingsParam>(config, WatchdogType.Gprs);
            WatchdogAssistant.SetWatchdogControls(_isGprsWatchdog, _gprsReactAfterInactivityTime, _resetDevice, watchdogAppParams);
        }

        /// <summary>
        /// Writes into the given device's Config, while _channel is taken from
        /// _context.ObservableDevice. Passing validates as false writes the address and port fields
        /// without checking them.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!IsShown)
            {
                return;
            }

            _channel = (CellularNetworkChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.CellularNetwork);

            var config = device.Config;
            // With a GPRS channel present the primary address and port are saved. Without one,
            // both are blanked in the map, and the APN and timing values below are still written.
            if (_context.ObservableDevice.MonitoringChannels.Count(e => e.Type == ChannelType.CellularNetwork) > 0)
            {
                // The primary address and port are saved together or not at all, so an invalid
                // port also keeps a valid address from being written.
                if (!validates || ValidatorAssistant.AllFieldsValidates(new ListItemModel[] { _primaryAddress, _primaryPortNumber }))
                {
                    _memoryMapService.SetParam<TransmitterCellularNetworkPrimaryServerAddress>(config, _primaryAddress.Value);
                    // The port is normalised through long, so "0080" is stored as "80" and an
                    // empty port stays empty. With validates false the text must already be
                    // numeric or empty for long.Parse to succeed.
                    _memoryMapService.SetParam<TransmitterCellularNetworkPrimaryServerPortNumber>(config, string.IsNullOrEmpty(_primaryPortNumber.Value) ? "" : long.Parse(_primaryPortNumber.Value).ToString());
                    _channel.PrimaryServer.Address = _primaryAddress.Value;
                    _channel.PrimaryServer.Port = _primaryPortNumber.Value;
                }
            }
            else
            {
                _memoryMapService.SetParam<TransmitterCellularNetworkPrimaryServerAddress>(config, string.Empty);
                _memoryMapService.SetParam<TransmitterCellularNetworkPrimaryServerPortNumber>(config, string.Empty);
            }
            // APN values are written unvalidated and regardless of whether a GPRS channel exists.
            _memoryMapService.SetParam<TransmitterPrimaryNameApn>(config, _primaryApnName.Value);
            _memoryMapService.SetParam<TransmitterPrimaryUseIdApn>(config, _primaryApnUserId.Value);
            _memoryMapService.SetParam<TransmitterPrimaryUserPasswordApn>(config, _primaryApnUserPassword.Value);

            if (_context.CurrentContext.Properties.Support.DNS)
            {
                _memoryMapService.SetParam<TransmitterCellularNetworkNetworkParametersDns1>(config, _networkParameterDns1.Value);
                _memoryMapService.SetParam<TransmitterCellularNetworkNetworkParametersDns2>(config, _networkParameterDns2.Value);
            }

            // The channel's active flag follows the checkbox even when the backup fields below
            // fail validation.
            _channel.BackupServer.IsActive = _backupServerGroup.Checked;
            // Unlike the primary pair, backup address and port are checked and saved one by one,
            // so a valid address is still saved when the port is invalid.
            if (!validates || _backupAddress.FieldValidates())
            {
                _memoryMapService.SetParam<TransmitterGprsServerBackupAddress>(config, _backupServerGroup.Checked ? _backupAddress.Value : "");
                _channel.BackupServer.Address = _backupAddress.Value;
            }
            if (!validates || _backupPortNumber.FieldValidates())
            {
                _memoryMapService.SetParam<TransmitterGprsServerBackupPortNumber>(config, string.IsNullOrEmpty(_backupPortNumber.Value) ? "" : long.Parse(_backupPortNumber.Value).ToString());
                _channel.BackupServer.Port = _backupPortNumber.Value;
            }
            if (_context.CurrentContext.Properties.Support.DualSim)
            {
                _memoryMapService.SetParam<TransmitterBackupNameApn>(config, _backupApnName.Value);
                _memoryMapService.SetParam<TransmitterBackupUseIdApn>(config, _backupApnUserId.Value);
                _memoryMapService.SetParam<TransmitterBackupUserPasswordApn>(config, _backupApnUserPassword.Value);
            }
            // Each combo gives its selection in its custom value type, seconds here. The value is
            // converted back to stored units and narrowed to uint.
            var testEventPeriodValue = _testEventsPeriod.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<TransmitterGprsTestPeriod>(config, (uint)testEventPeriodValue.SecondsToTenMiliseconds());

            var subsequentConnectionsInterval = _primaryIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<TransmitterServerIntervalBetweenConnectionAttempts>(config, (uint)subsequentConnectionsInterval.SecondsToTenMiliseconds());
            
            _memoryMapService.SetParam<TransmitterConectionAttemptsBeforeSwichingToServerBackup>(config, (uint)_primaryNumberOfConnectionAttempts.Value);

            // Read-modify-write: the current global options are fetched, one flag is changed and
            // the whole parameter is written back, so its other options keep their stored values.
            var transmitterGlobalOption = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);
            transmitterGlobalOption.IsConnectPrimaryServerFirstGprs = _primaryAlwaysTryToConnectToPrimaryServer.Checked;
            _memoryMapService.SetParam(config, transmitterGlobalOption);

            var subsequentConnectionsIntervalBackup = _backupIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<TransmitterServerBackupIntervalBetweenConnectionAttempts>(config, (uint)subsequentConnectionsIntervalBackup.SecondsToTenMiliseconds());

            // The backup attempt count is written as is, so a Default value substituted in
            // Initialize is persisted on the next save.
            _memoryMapService.SetParam<TransmitterConectionAttemptsBeforeSwichingToServerPrimary>(config, (uint)_backupNumberOfConnectionAttempts.Value);

            var disconnectBackupServerAfterTime = _backupDisconnectAfter.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<TransmitterDisconnectBackupServerAfterTime>(config, (uint)disconnectBackupServerAfterTime.SecondsToTenMiliseconds());

            // The existing GPRS watchdog options are passed to
            // WatchdogAssistant.SetWatchdogParams, which combines them with the three watchdog
            // controls into the parameter written back to the map.
            var gprsWatchdogOptions = _memoryMapService.GetParam<TransmitterWatchdogOptionsParam>(config, 1);
            var watchdogAppSetParams = WatchdogAssistant.SetWatchdogParams<TransmitterWatchdogSettingsParam, TransmitterWatchdogTimeoutParam, TransmitterWatchdogOptionsParam>(WatchdogType.Gprs, gprsWatchdogOptions, _isGprsWatchdog, _gprsReactAfterInactivityTime, _resetDevice);
            _memoryMapService.SetParam(config, watchdogAppSetParams);

            _logger.Info($"{this} updated context");
        }

        /// <summary>
        /// Acts only when the message's channel list names GPRS. A null list makes the
        /// null-conditional yield null, the comparison with true fails and nothing is cleared.
        /// </summary>
        private void ClearChannelFromMap(ClearChannelFromMapMessage message)
        {
            if (message.ChannelsToClear?.Contains(ChannelType) == true)
            {
                ClearChannelFromMap(message.Device);
            }
        }

        /// <summary>
        /// Resets the cellular priority to 0 and empties both server addresses and ports in the
        /// given device's map. APN, DNS, timing and watchdog values are left as they are.
        /// </summary>
        private void ClearChannelFromMap(IDevice device)
        {
            _memoryMapService.SetParam<TransmitterCellularNetworkPriority>(device.Config, 0);
            _memoryMapService.SetParam<TransmitterCellularNetworkPrimaryServerAddress>(device.Config, string.Empty);
            _memoryMapService.SetParam<TransmitterCellularNetworkPrimaryServerPortNumber>(device.Config, string.Empty);
            _memoryMapService.SetParam<TransmitterGprsServerBackupAddress>(device.Config, string.Empty);
            _memoryMapService.SetParam<TransmitterGprsServerBackupPortNumber>(device.Config, string.Empty);
        }
    }
}
