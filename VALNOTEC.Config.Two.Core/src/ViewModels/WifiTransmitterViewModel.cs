/*
 * Binds the Wi-Fi channel settings page to the device's memory map. List-item models are built and
 * nested into four groups, and change actions toggle field visibility and copy server addresses
 * and ports into the shared _channel as the user types. A NewConfigurationMessage runs Initialize,
 * which reads every parameter from the current configuration into the controls. UpdateContext
 * later writes the controls back into a device's configuration, optionally skipping fields that
 * fail validation. Search, Validate and UpdateContext act only while IsShown is true, whereas a
 * ClearChannelFromMapMessage blanks the channel's priority and server entries whenever it names
 * the Wi-Fi channel type.
 */
using Application.Core.DataContext;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
using Application.Core.Domain.Monitoring;
using Application.Core.Factories;
using Application.Core.Models;
using static Application.Core.Models.TimeValue;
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
    /// The four public group properties are the top-level lists that InitializeGroups fills and
    /// Search walks; every other control is reached only by being nested inside one of them.
    /// </summary>
    public class WifiTransmitterViewModel : BaseViewModel, IConnectionChannel, IContextUpdater
    {
        #region Groups
        private GroupListItemModel _networkParametersGroup = new GroupListItemModel() { Text = Resource.NetworkParameters };
        public GroupListItemModel NetworkParametersGroup
        {
            get => _networkParametersGroup;
            set => SetProperty(ref _networkParametersGroup, value);
        }

        private GroupListItemModel _serversGroup = new GroupListItemModel() { Text = Resource.Servers };
        public GroupListItemModel ServersGroup
        {
            get => _serversGroup;
            set => SetProperty(ref _serversGroup, value);
        }

        private GroupListItemModel _connectionGroup = new GroupListItemModel() { Text = Resource.Connection };
        public GroupListItemModel ConnectionGroup
        {
            get => _connectionGroup;
            set => SetProperty(ref _connectionGroup, value);
        }

        private GroupListItemModel _communicationStabilityGroup = new GroupListItemModel() { Text = Resource.CommunicationStability };
        public GroupListItemModel CommunicationStabilityGroup
        {
            get => _communicationStabilityGroup;
            set => SetProperty(ref _communicationStabilityGroup, value);
        }
        #endregion
        #region Elements
        #region ServersGroup
        private readonly HeaderListItemModel _primaryServerGroup = new HeaderListItemModel() { Text = Resource.PrimaryServer };
        private readonly TextListItemModel _primaryServerAddress = new TextListItemModel(31) { Text = Resource.Address, ValueRegexAction = Functions.IsValidBasicText, Hint = Resource.ServerAddressHint };
        private readonly TextNumericPortListItemModel _primaryServerPortNumber;

        /// <summary>
        /// Checking this item turns the backup server on. Its ChangeStateAction shows the backup
        /// fields and sets _channel.BackupServer.IsActive, and Initialize checks it only when a
        /// non-blank backup address is stored.
        /// </summary>
        private readonly CheckableListItemModel _backupServerGroup = new CheckableListItemModel() { Text = Resource.BackupServer };
        private readonly TextListItemModel _backupServerAddress = new TextListItemModel(31) { Text = Resource.Address, IsVisible = false, ValueRegexAction = Functions.IsValidBasicText, Hint = Resource.ServerAddressHint };
        private readonly TextNumericPortListItemModel _backupServerPortNumber;
        #endregion
        #region NetworkParametersGroup

        /// <summary>
        /// When checked, the network name and password are hidden, but UpdateContext still saves
        /// both values unchanged.
        /// </summary>
        private readonly CheckableListItemModel _networkParameterUseWps = new CheckableListItemModel() { Text = Resource.UseWps };
        private readonly PasswordTextListItemModel _networkParameterWifiPassword;
        private readonly TextListItemModel _networkParameterWiFiNetworkName = new TextListItemModel(31) { Text = Resource.NetworkName, IsVisible = true, Hint = Resource.NetworkNameHint };
        /// <summary>
        /// SelectedItem is always one of the two IpType values listed here. Choosing DHCP hides the
        /// address, mask and gate nested under this item. The choice is not saved separately:
        /// Initialize derives it from the stored address.
        /// </summary>
        private readonly ComboBoxListItemModel _networkParameterIP = new ComboBoxListItemModel() { Text = Resource.Ip, ComboBoxItems = new List<object>() { IpType.Static, IpType.DHCP } };
        private readonly TextNumericListItemModel _networkParameterAddress = new TextNumericListItemModel(15) { Text = Resource.AddressIP, IsVisible = false, ValueRegexAction = Functions.IsValidBasicText, Hint = Resource.AddressIPHint };
        private readonly TextListItemModel _networkParameterMask = new TextListItemModel(15) { Text = Resource.Mask, IsVisible = false, Hint = Resource.MaskHint };
        private readonly TextListItemModel _networkParameterGate = new TextListItemModel(15) { Text = Resource.Gate, IsVisible = false, Hint = Resource.GateHint };
        /// <summary>
        /// A viz tesztekkel kapcsolatos eseményeket mennyi időnként kell továbbítani
        /// </summary>
        private readonly ComboBoxTimeItemModel _testEventsPeriod = new ComboBoxTimeItemModel()
        {
            Text = Resource.TestEventsPeriod,
            ComboBoxItems = TimeElementFactory.TestEventsPeriodEthernetElements.Cast<object>().ToList(),
            CustomValueType = TimeType.Seconds,
            CustomValueSelector = new NumericListItemModel() { Text = Resource.TestEventsPeriod, Min = 20, Max = 259200, Sufix = Resource.UnitSecondSufix }
        };
        #endregion
        #region ConnectionGroup
        private readonly HeaderListItemModel _connectionPrimaryServerGroup = new HeaderListItemModel() { Text = Resource.PrimaryServer };
        /// <summary>
        /// Custom values run from 10 to 1275 seconds; on save the selected seconds are converted
        /// with SecondsToTenMiliseconds and cast to uint.
        /// </summary>
        private readonly ComboBoxTimeItemModel _primaryIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel()
        {
            Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
            ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalWiFiElements.Cast<object>().ToList(),
            CustomValueType = TimeType.Seconds,
            CustomValueSelector = new NumericListItemModel() { Text = Resource.IntervalBetweenSubsequentConnectionAttempts, Min = 10, Max = 1275, Sufix = Resource.UnitSecondSufix }
        };
        /// <summary>
        /// Shown only while the backup server is enabled; the slider value is saved as the attempt
        /// count before switching to the backup.
        /// </summary>
        private readonly SliderListItemModel _primaryNumberOfConnectionAttempts = new SliderListItemModel() { Text = Resource.NumberOfConnectionAttemptsBeforeSwitchingToBackupServer, Min = 1, Max = 100 };
        private readonly CheckableListItemModel _primaryAlwaysTryToConnectToPrimaryServer = new CheckableListItemModel() { Text = Resource.AlwaysTryToConnectToPrimaryServerAtFirst };

        /// <summary>
        /// Starts hidden and stays hidden until the backup server checkbox is checked, together
        /// with the three items nested under it.
        /// </summary>
        private readonly HeaderListItemModel _connectionBackupServerGroup = new HeaderListItemModel() { Text = Resource.BackupServer, IsVisible = false };
        private readonly ComboBoxTimeItemModel _backupIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel()
        {
            Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
            ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalWiFiElements.Cast<object>().ToList(),
            IsVisible = false,
            CustomValueType = TimeType.Seconds,
            CustomValueSelector = new NumericListItemModel() { Text = Resource.IntervalBetweenSubsequentConnectionAttempts, Min = 10, Max = 1275, Sufix = Resource.UnitSecondSufix }
        };
        private readonly SliderListItemModel _backupNumberOfConnectionAttempts = new SliderListItemModel() { Text = Resource.NumberOfConnectionAttemptsBeforeSwitchingToPrimaryServer, Min = 1, Max = 100, IsVisible = false };
        /// <summary>
        /// Custom range is 70 to 86400 seconds. On load, a stored zero selects the one-minute
        /// preset instead of a custom value.
        /// </summary>
        private readonly ComboBoxTimeItemModel _backupDisconnectAfter = new ComboBoxTimeItemModel()
        {
            Text = Resource.DisconnectAfter,
            ComboBoxItems = TimeElementFactory.BackupServerDisconnectAfterWiFiTimeElements.Cast<object>().ToList(),
            IsVisible = false,
            CustomValueType = TimeType.Seconds,
            CustomValueSelector = new NumericListItemModel() { Text = Resource.DisconnectAfter, Min = 70, Max = 86400, Sufix = Resource.UnitSecondSufix }
        };
        #endregion
        #region CommunicationStabilityGroup
        /// <summary>
        /// Parent of the reset-time and reset-device items. When unchecked, UpdateContext saves a
        /// watchdog timeout of 0 whatever time is selected.
        /// </summary>
        private readonly CheckableListItemModel _isWatchdog = new CheckableListItemModel() { Text = Resource.MonitorEventState__StateGeneral__WIFI_WATCHDOG };
        /// <summary>
        /// Works in minutes, unlike the other time pickers here, so UpdateContext converts it with
        /// MinutesToTenMiliseconds.
        /// </summary>
        private readonly ComboBoxTimeItemModel _resetAfterTime = new ComboBoxTimeItemModel() { Text = Resource.AfterTime, ComboBoxItems = TimeElementFactory.WatchdogElements.Cast<object>().ToList(), CustomValueType = TimeType.Minutes };
        /// <summary>
        /// Chooses between the two reset flags: checked sets IsDeviceReset, unchecked sets
        /// IsSubmoduleReset, so exactly one of them is true after saving.
        /// </summary>
        private readonly CheckableListItemModel _resetDevice = new CheckableListItemModel() { Text = Resource.DeviceReset };
        #endregion
        #endregion

        private readonly IMemoryMapService _memoryMapService;
        private readonly IDataContext _context;
        /// <summary>
        /// Shared by the change actions and UpdateContext. After ViewAppearing or UpdateContext it
        /// is the device's own Wi-Fi channel object, so the address, port and IsActive edits land
        /// directly on that channel.
        /// </summary>
        private WifiChannel _channel;

        /// <summary>
        /// Set from outside; while false, the search, validation and save handlers return without
        /// doing anything.
        /// </summary>
        public bool IsShown { get; set; } = false;
        public ChannelType ChannelType => ChannelType.Wifi;

        public WifiTransmitterViewModel(IMemoryMapService memoryMapService, IDataContext context)
        {
            _memoryMapService = memoryMapService;
            _context = context;

            Title = Resource.Wifi;

            // Built here rather than in a field initializer because it needs the _messenger
            // instance member, which C# field initializers cannot reference.
            _networkParameterWifiPassword = new PasswordTextListItemModel(63, _messenger)
            {
                Text = Resource.Password,
                IsVisible = true,
                CanPeek = true,
                IsNumericOnly = false,
                Hint = Resource.EnterPassword
            };
            _primaryServerPortNumber = new TextNumericPortListItemModel(5, _messenger) { Text = Resource.Port, ValueRegexAction = Functions.IsValidPort, Hint = Resource.PortNumberHint };
            _backupServerPortNumber = new TextNumericPortListItemModel(5, _messenger) { Text = Resource.Port, ValueRegexAction = Functions.IsValidPort, Hint = Resource.PortNumberHint, IsVisible = false };

            // Gives the change actions a channel to write to until ViewAppearing or UpdateContext
            // swaps in the device's Wi-Fi channel.
            _channel = new WifiChannel();

            // The groups are nested before the actions are attached, and both happen before the
            // subscriptions, so no handler can run against an unbuilt tree.
            InitializeGroups();
            AddActions();

            // Strong references keep these handlers alive for as long as the returned tokens are
            // held, with no need for another owner to keep them.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));

            // Unlike the other handlers, clearing is not gated by IsShown, so it runs even when
            // this page is not displayed.
            _subscriptionTokens.Add(_messenger.Subscribe<ClearChannelFromMapMessage>(ClearChannelFromMap, MvxReference.Strong));
        }

        #region Public Functions
        /// <summary>
        /// Collects matches from all four groups under one result group headed by the page title.
        /// That group is appended to the message even when no item matched.
        /// </summary>
        private void Search(SearchMessage message)
        {
            if (IsShown)
            {
                var groupSearched = new SearchedElementsGroup() { Header = Title };

                SearchAssistant.AddGroup(this, _networkParametersGroup, groupSearched, message.SearchText);
                SearchAssistant.AddGroup(this, _serversGroup, groupSearched, message.SearchText);
                SearchAssistant.AddGroup(this, _connectionGroup, groupSearched, message.SearchText);
                SearchAssistant.AddGroup(this, _communicationStabilityGroup, groupSearched, message.SearchText);

                message.SearchElementsGroups.Add(groupSearched);
            }
        }
        public override void ViewAppearing()
        {
            // Expects at most one Wi-Fi channel: SingleOrDefault throws if there are more, and
            // yields null if there is none.
            _channel = (WifiChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Wifi);
        }
        /// <summary>
        /// Checks only the two server addresses, the two ports and the static IP address; the mask,
        /// gate, network name and password are not reported here.
        /// </summary>
        private void Validate(ValidateMessage message)
        {
            if (IsShown)
            {
                // Each error is labelled with a path built from the page title, an arrow and the
                // group name, for example Wifi -> PrimaryServer for both primary-server fields.
                message.AddIfWrong(_primaryServerAddress, Resource.Wifi + " -> " + Resource.PrimaryServer, this);
                message.AddIfWrong(_primaryServerPortNumber, Resource.Wifi + " -> " + Resource.PrimaryServer, this);
                message.AddIfWrong(_backupServerAddress, Resource.Wifi + " -> " + Resource.BackupServer, this);
                message.AddIfWrong(_backupServerPortNumber, Resource.Wifi + " -> " + Resource.BackupServer, this);
                message.AddIfWrong(_networkParameterAddress, Resource.Wifi + " -> " + Resource.NetworkParameters, this);
            }
        }
        #endregion
        #region Private Functions

        /// <summary>
        /// Builds the display tree. Header and checkable items hold their children in Items, so
        /// hiding a parent such as _connectionBackupServerGroup also governs the entries listed
        /// under it.
        /// </summary>
        private void InitializeGroups()
        {
            _primaryServerGroup.Items = new List<ListItemModel>() { _primaryServerAddress, _primaryServerPortNumber };
            _backupServerGroup.Items = new List<ListItemModel>() { _backupServerAddress, _backupServerPortNumber };
            // The address, mask and gate sit under the IP combo box, which is what lets its change
            // action hide them as a block.
            _networkParameterIP.Items = new List<ListItemModel>() { _networkParameterAddress, _networkParameterMask, _networkParameterGate };
            _connectionPrimaryServerGroup.Items = new List<ListItemModel>() { _primaryIntervalBetweenSubsequentConnectionAttempts, _primaryNumberOfConnectionAttempts, _primaryAlwaysTryToConnectToPrimaryServer };
            _connectionBackupServerGroup.Items = new List<ListItemModel>() { _backupIntervalBetweenSubsequentConnectionAttempts, _backupNumberOfConnectionAttempts, _backupDisconnectAfter };
            NetworkParametersGroup.Items = new List<ListItemModel>() { _networkParameterUseWps, _networkParameterWiFiNetworkName, _networkParameterWifiPassword, _networkParameterIP };
            ServersGroup.Items = new List<ListItemModel>() { _primaryServerGroup, _backupServerGroup };
            ConnectionGroup.Items = new List<ListItemModel>() { _testEventsPeriod, _connectionPrimaryServerGroup, _connectionBackupServerGroup };
            _isWatchdog.Items = new List<ListItemModel>() { _resetAfterTime, _resetDevice };
            CommunicationStabilityGroup.Items = new List<ListItemModel>() { _isWatchdog };
        }
        /// <summary>
        /// Attaches the reactions to user changes. The last four actions copy text straight into
        /// _channel, so the channel object tracks edits even before UpdateContext saves them to the
        /// configuration.
        /// </summary>
        private void AddActions()
        {
            _networkParameterUseWps.ChangeStateAction = () =>
            {
                _networkParameterWiFiNetworkName.IsVisible = !_networkParameterUseWps.Checked;
                _networkParameterWifiPassword.IsVisible = !_networkParameterUseWps.Checked;
            };
            _networkParameterIP.ChangeStateAction = () =>
            {
                // Relies on SelectedItem being an IpType; the cast would fail for any other
                // object.
                var dhcpActive = IpUtils.IsDhcp((IpType)_networkParameterIP.SelectedItem);

                _networkParameterAddress.IsVisible = !dhcpActive;
                _networkParameterMask.IsVisible = !dhcpActive;
                _networkParameterGate.IsVisible = !dhcpActive;
            };
            // One switch drives eight controls: the backup address and port, the whole backup
            // connection section, and the primary-server attempt count and always-try option,
            // which are shown only when a backup exists.
            _backupServerGroup.ChangeStateAction = () =>
            {
                var active = _backupServerGroup.Checked;

                _channel.BackupServer.IsActive = active;

                _primaryNumberOfConnectionAttempts.IsVisible = active;
                _primaryAlwaysTryToConnectToPrimaryServer.IsVisible = active;
                _backupServerAddress.IsVisible = active;
                _backupServerPortNumber.IsVisible = active;
                _connectionBackupServerGroup.IsVisible = active;
                _backupIntervalBetweenSubsequentConnectionAttempts.IsVisible = active;
                _backupNumberOfConnectionAttempts.IsVisible = active;
                _backupDisconnectAfter.IsVisible = active;
            };

            // These copy the raw field text into the channel without validation; UpdateContext
            // later writes the same values again, but only if they validate.
            _primaryServerAddress.ChangeStateAction = () => _channel.PrimaryServer.Address = _primaryServerAddress.Value;
            _primaryServerPortNumber.ChangeStateAction = () => _channel.PrimaryServer.Port = _primaryServerPortNumber.Value;
            _backupServerAddress.ChangeStateAction = () => _channel.BackupServer.Address = _backupServerAddress.Value;
            _backupServerPortNumber.ChangeStateAction = () => _channel.BackupServer.Port = _backupServerPortNumber.Value;
        }
        #region Table Functions

        #region Get Data From Table
        /// <summary>
        /// Ignores the message contents and always reads from _context.CurrentContext.Config, then
        /// overwrites every control on the page.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;
            // One object carries the WPS flag and the inverted primary-first flag; it is read once
            // and both fields are taken from it.
            var globalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);

            _networkParameterWiFiNetworkName.Value = _memoryMapService.GetParam<TransmitterNetworkParameterWifiName>(config).Value;
            _networkParameterWifiPassword.Value = _memoryMapService.GetParam<TransmitterNetworkParameterWifiPassword>(config).Value;
            _networkParameterUseWps.Checked = globalOptions.WiFiWpsEnable;
            _primaryServerAddress.Value = _memoryMapService.GetParam<TransmitterWiFiNetworkPrimaryServerAddress>(config).Value;
            // Ports are normalised through long: a stored 08080 loads as 8080, and text that does
            // not parse, such as an empty value, loads as an empty string.
            _primaryServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<TransmitterWifiNetworkPrimaryServerPortNumber>(config).Value, out long portNumber) ? portNumber.ToString() : string.Empty;
            // Trimmed because the backup switch depends on it: an address of only spaces becomes
            // empty, so the backup group loads unchecked.
            var backupServerAddress = _memoryMapService.GetParam<TransmitterWiFiNetworkBackupServerAddress>(config).Value.Trim();
            _backupServerAddress.Value = backupServerAddress;
            _backupServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<TransmitterWifiNetworkBackupServerPortNumber>(config).Value, out long backupPortNumber) ? backupPortNumber.ToString() : string.Empty;
            _backupServerGroup.Checked = !string.IsNullOrEmpty(backupServerAddress);
            // The static IP address, mask and gate are kept in TransmitterPrimaryNameApn,
            // TransmitterPrimaryUseIdApn and TransmitterPrimaryUserPasswordApn respectively, and
            // the IP mode is inferred from the address alone.
            var ip = _memoryMapService.GetParam<TransmitterPrimaryNameApn>(config).Value;
            _networkParameterAddress.Value = ip;
            _networkParameterMask.Value = _memoryMapService.GetParam<TransmitterPrimaryUseIdApn>(config).Value;
            _networkParameterGate.Value = _memoryMapService.GetParam<TransmitterPrimaryUserPasswordApn>(config).Value;
            _networkParameterIP.SelectedItem = ip.GetIpType();
            // Stored times are converted with TenMilisecondsToSeconds before being matched against
            // the picker's presets or custom seconds.
            var testEventsPeriodValue = _memoryMapService.GetParam<TransmitterWiFiTestPeriod>(config).Value.TenMilisecondsToSeconds();
            _testEventsPeriod.LoadValueFrom(testEventsPeriodValue, false);
            var primaryIntervalBetweenSubsequentConnectionAttemptsValue = _memoryMapService.GetParam<TransmitterServerIntervalBetweenConnectionAttempts>(config).Value.TenMilisecondsToSeconds();
            _primaryIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(primaryIntervalBetweenSubsequentConnectionAttemptsValue, false);
            _primaryNumberOfConnectionAttempts.Value = _memoryMapService.GetParam<TransmitterConectionAttemptsBeforeSwichingToServerBackup>(config).Value;
            // The stored flag is negative, so it is inverted here and inverted back when saving.
            _primaryAlwaysTryToConnectToPrimaryServer.Checked = !globalOptions.IsNotConnectPrimaryServerFirstWifi;
            var backupIntervalBetweenSubsequentConnectionAttemptsValue = _memoryMapService.GetParam<TransmitterServerBackupIntervalBetweenConnectionAttempts>(config).Value.TenMilisecondsToSeconds();
            // A stored zero selects the TimeElement.Three preset. Any other value goes through the
            // overload that names TimeType.Seconds explicitly.
            if (backupIntervalBetweenSubsequentConnectionAttemptsValue == 0) // nincs backup server
                _backupIntervalBetweenSubsequentConnectionAttempts.SelectedItem = TimeElement.Three;
            else
                _backupIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(TimeType.Seconds, backupIntervalBetweenSubsequentConnectionAttemptsValue, false);
            var value = _memoryMapService.GetParam<TransmitterConectionAttemptsBeforeSwichingToServerPrimary>(config).Value;
            // A stored zero is replaced by the parameter's Default, so the slider never opens
            // below its minimum of 1 for this reason.
            _backupNumberOfConnectionAttempts.Value = value != 0 ? value : TransmitterConectionAttemptsBeforeSwichingToServerPrimary.Default;
            var disconnectBackupServerAfterTime = _memoryMapService.GetParam<TransmitterDisconnectBackupServerAfterTime>(config).Value.TenMilisecondsToSeconds();
            if (disconnectBackupServerAfterTime == 0) // nincs backup server
                _backupDisconnectAfter.SelectedItem = TimeElement.OneMinute;
            else
                _backupDisconnectAfter.LoadValueFrom(disconnectBackupServerAfterTime, false);

            // The watchdog block is fetched with WatchdogType.Wifi, and UpdateContext reads and
            // writes the same kind.
            var watchdogSettings = _memoryMapService.GetParam<TransmitterWatchdogSettingsParam>(config, WatchdogType.Wifi);
            WatchdogAssistant.SetWatchdogControls(_isWatchdog, _resetAfterTime, _resetDevice, watchdogSettings);

            // Runs the backup action directly so the visibility of the backup fields and
            // _channel.BackupServer.IsActive follow the Checked state just loaded.
            _backupServerGroup.ChangeStateAction();
        }
        #endregion
        #region Update Views Table
        /// <summary>
        /// Writes into the configuration of the given device, but refreshes _channel from
        /// _context.ObservableDevice. With validates false, every field is written whether or not
        /// it passes its check; with true, failing addresses, ports and the static IP are left as
        /// they were.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!IsShown)
                return;

            // Re-fetched before any writes so the server edits below go onto the current device's
            // Wi-Fi channel rather than an older object.
            _channel = (WifiChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Wifi);

            var config = device.Config;
            var globalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);

            if (!validates || _primaryServerAddress.FieldValidates())
            {
                _memoryMapService.SetParam<TransmitterWiFiNetworkPrimaryServerAddress>(config, _primaryServerAddress.Value);
                _channel.PrimaryServer.Address = _primaryServerAddress.Value;
            }

            if (!validates || _primaryServerPortNumber.FieldValidates())
            {
                // The port is normalised the same way as on load: 08080 is saved as 8080, and an
                // empty field is saved as an empty string.
                _memoryMapService.SetParam<TransmitterWifiNetworkPrimaryServerPortNumber>(config, string.IsNullOrEmpty(_primaryServerPortNumber.Value) ? "" : long.Parse(_primaryServerPortNumber.Value).ToString());
                _channel.PrimaryServer.Port = _primaryServerPortNumber.Value;
            }

            // Set unconditionally, even when the backup address or port below fails validation and
            // is skipped.
            _channel.BackupServer.IsActive = _backupServerGroup.Checked;

            if (!validates || _backupServerAddress.FieldValidates())
            {
                _memoryMapService.SetParam<TransmitterWiFiNetworkBackupServerAddress>(config, _backupServerGroup.Checked ? _backupServerAddress.Value : "");
                _channel.BackupServer.Address = _backupServerAddress.Value;
            }

            if (!validates || _backupServerPortNumber.FieldValidates())
            {
                _memoryMapService.SetParam<TransmitterWifiNetworkBackupServerPortNumber>(config, string.IsNullOrEmpty(_backupServerPortNumber.Value) ? "" : long.Parse(_backupServerPortNumber.Value).ToString());
                _channel.BackupServer.Port = _backupServerPortNumber.Value;
            }

            var dhcpActive = IpUtils.IsDhcp((IpType)_networkParameterIP.SelectedItem);

            // Only the address depends on validation; the mask and gate below are always written.
            // In DHCP mode all three are emptied, and this is the only saved trace of that choice.
            if (!validates || _networkParameterAddress.FieldValidates())
                _memoryMapService.SetParam<TransmitterPrimaryNameApn>(config, dhcpActive ? "" : _networkParameterAddress.Value);

            _memoryMapService.SetParam<TransmitterPrimaryUseIdApn>(config, dhcpActive ? "" : _networkParameterMask.Value);
            _memoryMapService.SetParam<TransmitterPrimaryUserPasswordApn>(config, dhcpActive ? "" : _networkParameterGate.Value);

            // Only changes the in-memory options object; nothing reaches the configuration until
            // globalOptions is written back at the end.
            globalOptions.WiFiWpsEnable = _networkParameterUseWps.Checked;

            _memoryMapService.SetParam<TransmitterNetworkParameterWifiName>(config, _networkParameterWiFiNetworkName.Value);
            _memoryMapService.SetParam<TransmitterNetworkParameterWifiPassword>(config, _networkParameterWifiPassword.Value);

            var testEventsPeriodValue = _testEventsPeriod.SelectedValueInCustomValueType.Value;
            // The selected seconds are converted to the stored unit and cast to uint, matching the
            // conversion Initialize reverses.
            _memoryMapService.SetParam<TransmitterWiFiTestPeriod>(config, (uint)testEventsPeriodValue.SecondsToTenMiliseconds());

            var primaryIntervalBetweenSubsequentConnectionAttemptsValue = _primaryIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<TransmitterServerIntervalBetweenConnectionAttempts>(config, (uint)primaryIntervalBetweenSubsequentConnectionAttemptsValue.SecondsToTenMiliseconds());
            _memoryMapService.SetParam<TransmitterConectionAttemptsBeforeSwichingToServerBackup>(config, (uint)_primaryNumberOfConnectionAttempts.Value);
            // Saved inverted: checking always try primary first stores
            // IsNotConnectPrimaryServerFirstWifi as false.
            globalOptions.IsNotConnectPrimaryServerFirstWifi = !_primaryAlwaysTryToConnectToPrimaryServer.Checked;

            var backupIntervalBetweenSubsequentConnectionAttemptsValue = _backupIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<TransmitterServerBackupIntervalBetweenConnectionAttempts>(config, (uint)backupIntervalBetweenSubsequentConnectionAttemptsValue.SecondsToTenMiliseconds());
            _memoryMapService.SetParam<TransmitterConectionAttemptsBeforeSwichingToServerPrimary>(config, (uint)_backupNumberOfConnectionAttempts.Value);
            var disconnectBackupServerAfterTimeValue = _backupDisconnectAfter.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<TransmitterDisconnectBackupServerAfterTime>(config, (uint)disconnectBackupServerAfterTimeValue.SecondsToTenMiliseconds());

            // Read, modified and written back as a whole, so any watchdog fields not set here keep
            // their stored values.
            var watchdogSettings = _memoryMapService.GetParam<TransmitterWatchdogSettingsParam>(config, WatchdogType.Wifi);
            var resetAfterTimeValue = _resetAfterTime.SelectedValueInCustomValueType.Value;
            // A disabled watchdog is recorded only as a timeout of 0; the selected reset time is
            // then discarded.
            watchdogSettings.Timeout.Value = _isWatchdog.Checked ? (uint)resetAfterTimeValue.MinutesToTenMiliseconds() : (uint)0;
            watchdogSettings.Options.IsSubmoduleReset = !_resetDevice.CheckedObservable;
            watchdogSettings.Options.IsDeviceReset = _resetDevice.CheckedObservable;

            _memoryMapService.SetParam(config, watchdogSettings);

            // Written last so that both flag changes made above, WPS and primary-first, are saved
            // together in one write.
            _memoryMapService.SetParam(config, globalOptions);
            _logger.Info($"{this} updated context");
        }
        #endregion

        private void ClearChannelFromMap(ClearChannelFromMapMessage message)
        {
            // A null ChannelsToClear makes the condition false, so nothing is cleared; the device
            // is taken from the message, not from the data context.
            if (message.ChannelsToClear?.Contains(ChannelType) == true)
                ClearChannelFromMap(message.Device);
        }

        /// <summary>
        /// Sets the Wi-Fi priority to 0 and blanks both server addresses and ports. The network,
        /// IP, timing and watchdog parameters and the on-screen controls are left unchanged.
        /// </summary>
        private void ClearChannelFromMap(IDevice device)
        {
            _memoryMapService.SetParam<TransmitterWifiNetworkPriority>(device.Config, 0);
            _memoryMapService.SetParam<TransmitterWiFiNetworkPrimaryServerAddress>(device.Config, string.Empty);
            _memoryMapService.SetParam<TransmitterWifiNetworkPrimaryServerPortNumber>(device.Config, string.Empty);
            _memoryMapService.SetParam<TransmitterWiFiNetworkBackupServerAddress>(device.Config, string.Empty);
            _memoryMapService.SetParam<TransmitterWifiNetworkBackupServerPortNumber>(device.Config, string.Empty);
        }
        #endregion
        #endregion
    }
}
