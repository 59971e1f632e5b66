/*
 * Edits the Ethernet reporting channel of a device configuration as a tree of list items under
 * four groups: network parameters, servers, connection and communication stability. Messenger
 * notifications drive the lifecycle. A new configuration message fills every control from the
 * memory map, validate and search messages report on the controls, and a clear message blanks the
 * channel's server entries. UpdateContext writes the controls back into a device's memory map and
 * skips fields that fail validation when asked to validate. The server controls also write
 * straight into the shared _channel object, which starts as a placeholder and is replaced by the
 * device's Ethernet monitoring channel when the view appears or the context is updated.
 */
using Application.Core.DataContext;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams;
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
using MemoryMap = Application.Core.Domain.MemoryMap;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	/// <summary>
	/// Also serves as the Ethernet entry among connection channels through ChannelType, and as a
	/// context updater whose UpdateContext does nothing unless IsShown is set.
	/// </summary>
	public class EthernetTransmitterViewModel : BaseViewModel, IConnectionChannel, IContextUpdater
	{
		private GroupListItemModel _networkParametersGroup;

		private GroupListItemModel _serversGroup;

		private GroupListItemModel _connectionGroup;

		private GroupListItemModel _communicationStabilityGroup;

		/// <summary>
		/// Header that holds the primary address and port items; InitializeGroups attaches its
		/// children.
		/// </summary>
		private readonly HeaderListItemModel _primaryServerGroup;

		private readonly TextListItemModel _primaryServerAddress;

		private readonly TextNumericPortListItemModel _primaryServerPortNumber;

		/// <summary>
		/// Its check state decides whether a backup server is in use. Initialize checks it whenever
		/// the stored backup address is non-empty after trimming, and toggling it shows or hides
		/// every backup-related item through SetBackupServerParamsVisibility.
		/// </summary>
		private readonly CheckableListItemModel _backupServerGroup;

		private readonly TextListItemModel _backupServerAddress;

		private readonly TextNumericPortListItemModel _backupServerPortNumber;

		/// <summary>
		/// Offers Fixed or AutomaticDHCP; its child items are the static address fields, which are
		/// visible only while Fixed is selected.
		/// </summary>
		private readonly ComboBoxListItemModel _networkParameterIP;

		private readonly TextListItemModel _networkParameterAddress;

		private readonly TextListItemModel _networkParameterMask;

		private readonly TextListItemModel _networkParameterGate;

		private readonly TextListItemModel _networkParameterDns1;

		private readonly TextListItemModel _networkParameterDns2;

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
		/// Checkable watchdog item whose children are the inactivity timeout and the device reset
		/// option.
		/// </summary>
		private readonly CheckableListItemModel _isWatchdog;

		private readonly ComboBoxTimeItemModel _ethernetReactAfterInactivityTime;

		private readonly CheckableListItemModel _resetDevice;

		private readonly IMemoryMapService _memoryMapService;

		private readonly IDataContext _context;

		/// <summary>
		/// Target of the server write-through actions and of the backup IsActive flag. It holds a
		/// fresh placeholder until ViewAppearing or UpdateContext swaps in the device's Ethernet
		/// monitoring channel.
		/// </summary>
		private EthernetChannel _channel;

		public GroupListItemModel NetworkParametersGroup
		{
			get { return _networkParametersGroup; }
			set { SetProperty(ref _networkParametersGroup, value); }
		}

		public GroupListItemModel ServersGroup
		{
			get { return _serversGroup; }
			set { SetProperty(ref _serversGroup, value); }
		}

		public GroupListItemModel ConnectionGroup
		{
			get { return _connectionGroup; }
			set { SetProperty(ref _connectionGroup, value); }
		}

		public GroupListItemModel CommunicationStabilityGroup
		{
			get { return _communicationStabilityGroup; }
			set { SetProperty(ref _communicationStabilityGroup, value); }
		}

		/// <summary>
		/// Set from outside this class. Search, Validate and UpdateContext return early while it is
		/// false, but Initialize and ClearChannelFromMap run regardless.
		/// </summary>
		public bool IsShown { get; set; }

		public ChannelType ChannelType
		{
			get { return ChannelType.Ethernet; }
		}

		/// <summary>
		/// Builds every control first, then wires group children and change actions, then
		/// subscribes to messages. Nothing is loaded here; values arrive only with the first
		/// NewConfigurationMessage.
		/// </summary>
		public EthernetTransmitterViewModel(IMemoryMapService memoryMapService, IDataContext context)
		{
			_networkParametersGroup = new GroupListItemModel { Text = Resource.NetworkParameters };
			_serversGroup = new GroupListItemModel { Text = Resource.Servers };
			_connectionGroup = new GroupListItemModel { Text = Resource.Connection };
			_communicationStabilityGroup = new GroupListItemModel { Text = Resource.CommunicationStability };
			_primaryServerGroup = new HeaderListItemModel { Text = Resource.PrimaryServer };
			// Server addresses accept at most 31 characters, and network addresses below at most
			// 15, which is enough for a dotted IPv4 address such as 192.168.100.200.
			_primaryServerAddress = new TextListItemModel(31) { Text = Resource.Address, ValueRegexAction = Functions.IsValidBasicText, Hint = Resource.ServerAddressHint };
			_backupServerGroup = new CheckableListItemModel { Text = Resource.BackupServer };
			_backupServerAddress = new TextListItemModel(31) { Text = Resource.Address, IsVisible = false, ValueRegexAction = Functions.IsValidBasicText, Hint = Resource.ServerAddressHint };
			_networkParameterIP = new ComboBoxListItemModel { Text = Resource.Ip, ComboBoxItems = new List<object> { IpType.Static, IpType.DHCP } };
			_networkParameterAddress = new TextListItemModel(15) { Text = Resource.AddressIP, IsVisible = false, ValueRegexAction = Functions.IsValidBasicText, Hint = Resource.AddressIPHint };
			_networkParameterMask = new TextListItemModel(15) { Text = Resource.Mask, IsVisible = false, Hint = Resource.MaskHint };
			_networkParameterGate = new TextListItemModel(15) { Text = Resource.Gate, IsVisible = false, Hint = Resource.GateHint };
			_networkParameterDns1 = new TextListItemModel(15) { Text = Resource.DNS1, IsVisible = false, Hint = Resource.DNS1Hint };
			_networkParameterDns2 = new TextListItemModel(15) { Text = Resource.DNS2, IsVisible = false, Hint = Resource.DNS2Hint };
			// The custom test period accepts 20 to 259200 seconds. When the device reports
			// extended Ethernet values, Initialize lowers the minimum to 10 and adds a default
			// entry at the top of the list.
			_testEventsPeriod = new ComboBoxTimeItemModel
			{
				Text = Resource.TestEventsPeriod,
				ComboBoxItems = TimeElementFactory.TestEventsPeriodEthernetElements.Cast<object>().ToList(),
				CustomValueSelector = new NumericListItemModel { Text = Resource.TestEventsPeriod, Min = 20, Max = 259200, Sufix = Resource.UnitSecondSufix },
				CustomValueType = TimeType.Custom
			};
			_connectionPrimaryServerGroup = new HeaderListItemModel { Text = Resource.PrimaryServer };
			// The custom retry interval accepts 70 to 1275 seconds, and the backup copy below uses
			// the same range. Initialize lowers both minimums to 10 under extended values.
			_primaryIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel
			{
				Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
				ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalEthernetElements.Cast<object>().ToList(),
				CustomValueSelector = new NumericListItemModel { Text = Resource.IntervalBetweenSubsequentConnectionAttempts, Min = 70, Max = 1275, Sufix = Resource.UnitSecondSufix },
				CustomValueType = TimeType.Custom
			};
			_primaryNumberOfConnectionAttempts = new SliderListItemModel { Text = Resource.NumberOfConnectionAttemptsBeforeSwitchingToBackupServer, Min = 1, Max = 100 };
			_primaryAlwaysTryToConnectToPrimaryServer = new CheckableListItemModel { Text = Resource.AlwaysTryToConnectToPrimaryServerAtFirst };
			// The backup connection header and its children start hidden and become visible only
			// when the backup server group is checked.
			_connectionBackupServerGroup = new HeaderListItemModel { Text = Resource.BackupServer, IsVisible = false };
			_backupIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel
			{
				Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
				ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalEthernetElements.Cast<object>().ToList(),
				CustomValueSelector = new NumericListItemModel { Text = Resource.IntervalBetweenSubsequentConnectionAttempts, Min = 70, Max = 1275, Sufix = Resource.UnitSecondSufix },
				CustomValueType = TimeType.Custom,
				IsVisible = false
			};
			_backupNumberOfConnectionAttempts = new SliderListItemModel { Text = Resource.NumberOfConnectionAttemptsBeforeSwitchingToPrimaryServer, Min = 1, Max = 100, IsVisible = false };
			// The custom disconnect time accepts 15 to 86400 seconds, so up to one day.
			_backupDisconnectAfter = new ComboBoxTimeItemModel
			{
				Text = Resource.DisconnectAfter,
				ComboBoxItems = TimeElementFactory.BackupServerDisconnectTimeElements.Cast<object>().ToList(),
				CustomValueSelector = new NumericListItemModel { Text = Resource.DisconnectAfter, Min = 15, Max = 86400, Sufix = Resource.UnitSecondSufix },
				CustomValueType = TimeType.Custom,
				IsVisible = false
			};
			_isWatchdog = new CheckableListItemModel { Text = Resource.MonitorEventState__StateGeneral__ETH_WATCHDOG };
			// Has no custom value selector, so the watchdog timeout can only come from the list
			// entries.
			_ethernetReactAfterInactivityTime = new ComboBoxTimeItemModel { Text = Resource.AfterTime, ComboBoxItems = TimeElementFactory.WatchdogElements.Cast<object>().ToList(), CustomValueType = TimeType.Long };
			_resetDevice = new CheckableListItemModel { Text = Resource.DeviceReset };
			_memoryMapService = memoryMapService;
			_context = context;
			// The port items need the messenger from the base class, and both are limited to five
			// characters with port validation.
			_primaryServerPortNumber = new TextNumericPortListItemModel(5, _messenger) { Text = Resource.Port, ValueRegexAction = Functions.IsValidPort, Hint = Resource.PortNumberHint };
			_backupServerPortNumber = new TextNumericPortListItemModel(5, _messenger) { Text = Resource.Port, ValueRegexAction = Functions.IsValidPort, Hint = Resource.PortNumberHint, IsVisible = false };
			Title = Resource.Ethernet;
			// _context must already be assigned at this point, because InitializeGroups reads the
			// DNS support flag from it.
			InitializeGroups();
			AddActions();
			// Placeholder channel, so the change actions and SetBackupServerParamsVisibility have
			// an object to write into before any device channel is looked up.
			_channel = new EthernetChannel();
			// Strong references keep these handlers subscribed for as long as the tokens are held,
			// even though nothing else references the delegates.
			_subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
			_subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate, MvxReference.Strong));
			_subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
			_subscriptionTokens.Add(_messenger.Subscribe<ClearChannelFromMapMessage>(ClearChannelFromMap, MvxReference.Strong));
		}

		/// <summary>
		/// Builds one result group titled with this screen's name and lets SearchAssistant add
		/// matches from each of the four top-level groups. The group is appended to the message
		/// even when nothing matched.
		/// </summary>
		private void Search(SearchMessage message)
		{
			if (IsShown)
			{
				SearchedElementsGroup searchedElementsGroup = new SearchedElementsGroup { Header = Title };
				SearchAssistant.AddGroup(this, _serversGroup, searchedElementsGroup, message.SearchText);
				SearchAssistant.AddGroup(this, _connectionGroup, searchedElementsGroup, message.SearchText);
				SearchAssistant.AddGroup(this, _communicationStabilityGroup, searchedElementsGroup, message.SearchText);
				SearchAssistant.AddGroup(this, _networkParametersGroup, searchedElementsGroup, message.SearchText);
				message.SearchElementsGroups.Add(searchedElementsGroup);
			}
		}

		/// <summary>
		/// Reapplies the backup visibility from the current check state each time the view appears.
		/// </summary>
		public override void ViewAppearing()
		{
			SetBackupServerParamsVisibility(_backupServerGroup.Checked);
			// SingleOrDefault yields null when the device has no Ethernet monitoring channel and
			// throws when it has more than one. After this lookup, edits from the change actions
			// land in the device's channel instead of the placeholder.
			_channel = (EthernetChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Ethernet);
		}

		/// <summary>
		/// Only the two server addresses, the two ports and the fixed IP address take part in
		/// validation. Each failure is reported under a path label built from the screen and the
		/// section, for example Ethernet -&gt; Backup server.
		/// </summary>
		private void Validate(ValidateMessage message)
		{
			if (IsShown)
			{
				ValidatorAssistant.AddIfWrong(message, _primaryServerAddress, $"{Resource.Ethernet} -> {Resource.PrimaryServer}", this);
				ValidatorAssistant.AddIfWrong(message, _primaryServerPortNumber, $"{Resource.Ethernet} -> {Resource.PrimaryServer}", this);
				ValidatorAssistant.AddIfWrong(message, _backupServerAddress, $"{Resource.Ethernet} -> {Resource.BackupServer}", this);
				ValidatorAssistant.AddIfWrong(message, _backupServerPortNumber, $"{Resource.Ethernet} -> {Resource.BackupServer}", this);
				ValidatorAssistant.AddIfWrong(message, _networkParameterAddress, $"{Resource.Ethernet} -> {Resource.NetworkParameters}", this);
			}
		}

		/// <summary>
		/// Builds the item tree once in the constructor. The DNS items join the IP selector only
		/// when the current context supports DNS, and AddActions, Initialize and UpdateContext
		/// check the same flag before touching those items.
		/// </summary>
		private void InitializeGroups()
		{
			_primaryServerGroup.Items = new List<ListItemModel>
			{
				_primaryServerAddress,
				_primaryServerPortNumber
			};
			_backupServerGroup.Items = new List<ListItemModel>
			{
				_backupServerAddress,
				_backupServerPortNumber
			};
			_networkParameterIP.Items = new List<ListItemModel>
			{
				_networkParameterAddress,
				_networkParameterMask,
				_networkParameterGate
			};
			if (_context.CurrentContext.Properties.Support.DNS)
			{
				_networkParameterIP.Items.Add(_networkParameterDns1);
				_networkParameterIP.Items.Add(_networkParameterDns2);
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
			NetworkParametersGroup.Items = new List<ListItemModel> { _networkParameterIP };
			ServersGroup.Items = new List<ListItemModel>
			{
				_primaryServerGroup,
				_backupServerGroup
			};
			ConnectionGroup.Items = new List<ListItemModel>
			{
				_testEventsPeriod,
				_connectionPrimaryServerGroup,
				_connectionBackupServerGroup
			};
			_isWatchdog.Items = new List<ListItemModel> { _ethernetReactAfterInactivityTime, _resetDevice };
			CommunicationStabilityGroup.Items = new List<ListItemModel> { _isWatchdog };
		}

		private void AddActions()
		{
			// Hides the static address, mask, gateway and, where supported, DNS fields whenever
			// DHCP is selected, and shows them again for Fixed.
			_networkParameterIP.ChangeStateAction = delegate
			{
				bool isDhcp = IpUtils.IsDhcp((IpType)_networkParameterIP.SelectedItem);
				_networkParameterAddress.IsVisible = !isDhcp;
				_networkParameterMask.IsVisible = !isDhcp;
				_networkParameterGate.IsVisible = !isDhcp;
				if (_context.CurrentContext.Properties.Support.DNS)
				{
					_networkParameterDns1.IsVisible = !isDhcp;
					_networkParameterDns2.IsVisible = !isDhcp;
				}
			};
			_backupServerGroup.ChangeStateAction = delegate { SetBackupServerParamsVisibility(_backupServerGroup.Checked); };
			// Any change to the backup disconnect time forces the primary-first option on.
			// SetBackupServerParamsVisibility applies the same rule from the stored value.
			_backupDisconnectAfter.ChangeStateAction = delegate { _primaryAlwaysTryToConnectToPrimaryServer.Checked = true; };
			// These four actions copy each edit straight into the current channel object, so the
			// monitoring channel follows the form without waiting for UpdateContext.
			_primaryServerAddress.ChangeStateAction = delegate { _channel.PrimaryServer.Address = _primaryServerAddress.Value; };
			_primaryServerPortNumber.ChangeStateAction = delegate { _channel.PrimaryServer.Port = _primaryServerPortNumber.Value; };
			_backupServerAddress.ChangeStateAction = delegate { _channel.BackupServer.Address = _backupServerAddress.Value; };
			_backupServerPortNumber.ChangeStateAction = delegate { _channel.BackupServer.Port = _backupServerPortNumber.Value; };
		}

		/// <summary>
		/// Applies the backup on or off state to the channel and to every backup-related control.
		/// The primary attempt count and the primary-first option are also shown only when a backup
		/// exists, since both govern switching between the servers.
		/// </summary>
		private void SetBackupServerParamsVisibility(bool isBackupServer)
		{
			_channel.BackupServer.IsActive = isBackupServer;
			_backupServerAddress.IsVisible = isBackupServer;
			_backupServerPortNumber.IsVisible = isBackupServer;
			_connectionBackupServerGroup.IsVisible = isBackupServer;
			_backupIntervalBetweenSubsequentConnectionAttempts.IsVisible = isBackupServer;
			_backupNumberOfConnectionAttempts.IsVisible = isBackupServer;
			_backupDisconnectAfter.IsVisible = isBackupServer;
			_primaryNumberOfConnectionAttempts.IsVisible = isBackupServer;
			_primaryAlwaysTryToConnectToPrimaryServer.IsVisible = isBackupServer;
			if (isBackupServer)
			{
				// Derives primary-first from the disconnect time. A disconnect value of 0 unchecks
				// the option, and any other value, for example 15 seconds, checks it.
				_primaryAlwaysTryToConnectToPrimaryServer.Checked = _backupDisconnectAfter.SelectedValueObservable.Value != 0;
			}
		}

		/// <summary>
		/// Loads every control from the current context's memory map. Server and network fields
		/// come first, list adjustments for extended values next, and timing and watchdog values
		/// last, so the timing values are matched against the already extended lists.
		/// </summary>
		private void Initialize(NewConfigurationMessage message)
		{
			MemoryMap.Config config = _context.CurrentContext.Config;
			TransmitterGlobalOptions globalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);
			_primaryServerAddress.Value = _memoryMapService.GetParam<TransmitterEthernetPrimaryServerAddress>(config).Value;
			// Round-trips the stored port through long.TryParse, so a stored "0443" shows as
			// "443". Text that does not parse, including an empty value, shows as an empty field.
			_primaryServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<TransmitterEthernetPrimaryServerPortNumber>(config).Value, out var primaryPort) ? primaryPort.ToString() : string.Empty;
			// The trimmed address both fills the field and decides the backup check state, so an
			// address made only of spaces counts as no backup server.
			string backupAddress = _memoryMapService.GetParam<TransmitterEthernetBackupServerAddress>(config).Value.Trim();
			_backupServerAddress.Value = backupAddress;
			_backupServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<TransmitterEthernetBackupServerPortNumber>(config).Value, out var backupPort) ? backupPort.ToString() : string.Empty;
			_backupServerGroup.Checked = !string.IsNullOrEmpty(backupAddress);
			string networkAddress = _memoryMapService.GetParam<TransmitterEthernetNetworkParametersAddress>(config).Value;
			_networkParameterAddress.Value = networkAddress;
			_networkParameterMask.Value = _memoryMapService.GetParam<TransmitterEthernetNetworkParametersMask>(config).Value;
			_networkParameterGate.Value = _memoryMapService.GetParam<TransmitterEthernetNetworkParametersGate>(config).Value;
			if (_context.CurrentContext.Properties.Support.DNS)
			{
				_networkParameterDns1.Value = _memoryMapService.GetParam<TransmitterEthernetNetworkParametersDns1>(config).Value;
				_networkParameterDns2.Value = _memoryMapService.GetParam<TransmitterEthernetNetworkParametersDns2>(config).Value;
			}
			// The IP type is chosen from the stored address alone. Setting SelectedItem last means
			// the fields it shows or hides have already been filled.
			_networkParameterIP.SelectedItem = IpUtils.GetIpType(networkAddress);
			// Extended devices accept shorter periods. The custom minimums drop to 10, and the
			// test period list gains a default entry at position 0.
			if (_context.CurrentContext.Properties.Support.ExtendedEthernetValues)
			{
				(_testEventsPeriod.CustomValueSelector as NumericListItemModel).Min = 10L;
				_testEventsPeriod.ComboBoxItems = new object[] { TimeElement.TimeDefaultOverrideHostname }.Concat(TimeElementFactory.TestEventsPeriodEthernetElements.Cast<object>()).ToList();
				List<TimeElement> overrideIntervalElements = new List<TimeElement>
				{
					TimeElement.TimeDefaultOverrideHostname,
					TimeElement.Time40minOverrideHostname,
					TimeElement.Time1minOverrideHostname,
					TimeElement.Time2minOverrideHostname,
					TimeElement.Time4minOverrideHostname,
					TimeElement.Time8minOverrideHostname
				};
				(_primaryIntervalBetweenSubsequentConnectionAttempts.CustomValueSelector as NumericListItemModel).Min = 10L;
				// Places the six override entries ahead of the standard retry interval entries, so
				// the default entry becomes the first item of both interval lists.
				_primaryIntervalBetweenSubsequentConnectionAttempts.ComboBoxItems = overrideIntervalElements.Cast<object>().Concat(TimeElementFactory.SubsequentConnectionsIntervalEthernetElements.Cast<object>()).ToList();
				(_backupIntervalBetweenSubsequentConnectionAttempts.CustomValueSelector as NumericListItemModel).Min = 10L;
				_backupIntervalBetweenSubsequentConnectionAttempts.ComboBoxItems = overrideIntervalElements.Cast<object>().Concat(TimeElementFactory.SubsequentConnectionsIntervalEthernetElements.Cast<object>()).ToList();
			}
			// The memory map keeps periods in the unit read by TenMilisecondsToSeconds, and the
			// controls work in seconds. UpdateContext converts back with the paired
			// SecondsToTenMiliseconds.
			double testPeriodSeconds = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<TransmitterEthernetTestPeriod>(config).Value);
			_testEventsPeriod.LoadValueFrom(testPeriodSeconds);
			double primaryIntervalSeconds = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<TransmitterEthernetPrimaryServerInterval>(config).Value);
			_primaryIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(primaryIntervalSeconds, forceCustomAllElements: true);
			_primaryNumberOfConnectionAttempts.Value = _memoryMapService.GetParam<TransmitterEthernetPrimaryServerNumberOfConnectionAttempts>(config).Value;
			_primaryAlwaysTryToConnectToPrimaryServer.Checked = globalOptions.IsConnectPrimaryServerFirstEth;
			double backupIntervalSeconds = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<TransmitterEthernetBackupServerInterval>(config).Value);
			// A stored backup interval of 0 selects the first list entry, which is the default
			// entry on extended devices. Time80 is used only when that entry is null.
			if (backupIntervalSeconds == 0.0)
			{
				_backupIntervalBetweenSubsequentConnectionAttempts.SelectedItem = _backupIntervalBetweenSubsequentConnectionAttempts.ComboBoxItems.First() ?? TimeElement.Time80;
			}
			else
			{
				_backupIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(backupIntervalSeconds, forceCustomAllElements: true);
			}
			uint backupAttempts = _memoryMapService.GetParam<TransmitterEthernetBackupServerNumberOfConnectionAttempts>(config).Value;
			// A stored attempt count of 0 is shown as the parameter's Default, so a fresh map
			// never leaves the slider at 0, below its minimum of 1.
			_backupNumberOfConnectionAttempts.Value = backupAttempts == 0 ? (long)TransmitterEthernetBackupServerNumberOfConnectionAttempts.Default : backupAttempts;
			double backupDisconnectSeconds = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<TransmitterEthernetBackupServerDisconnectAfterTime>(config).Value);
			// A stored disconnect time of 0 selects the 254-hour override entry rather than going
			// through LoadValueFrom.
			if (backupDisconnectSeconds == 0.0)
			{
				_backupDisconnectAfter.SelectedItem = TimeElement.Time_254hOverrideHostname;
			}
			else
			{
				_backupDisconnectAfter.LoadValueFrom(backupDisconnectSeconds);
			}
			// Reads the Ethernet watchdog settings and lets WatchdogAssistant set the checkbox,
			// the timeout and the reset option together.
			TransmitterWatchdogSettingsParam watchdogSettings = _memoryMapService.GetParam<TransmitterWatchdogSettingsParam>(config, WatchdogType.Ethernet);
			WatchdogAssistant.SetWatchdogControls(_isWatchdog, _ethernetReactAfterInactivityTime, _resetDevice, watchdogSettings);
		}

		/// <summary>
		/// Writes the form into the given device's map. With validates true, an invalid address or
		/// port keeps its previous stored value while the rest is still written. With validates
		/// false, every field is written, so non-empty port text must be numeric, because
		/// long.Parse throws otherwise.
		/// </summary>
		public void UpdateContext(IDevice device, bool validates = true)
		{
			if (!IsShown)
			{
				return;
			}
			// Looks the channel up again so that the write-through below reaches the current
			// Ethernet monitoring channel.
			_channel = (EthernetChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Ethernet);
			MemoryMap.Config config = device.Config;
			// The global options are read first, changed at the primary-first step and written
			// back at the very end.
			TransmitterGlobalOptions globalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);
			if (!validates || ValidatorAssistant.FieldValidates(_primaryServerAddress))
			{
				_memoryMapService.SetParam<TransmitterEthernetPrimaryServerAddress>(config, _primaryServerAddress.Value);
				_channel.PrimaryServer.Address = _primaryServerAddress.Value;
			}
			if (!validates || ValidatorAssistant.FieldValidates(_primaryServerPortNumber))
			{
				// Empty text is stored as an empty string, and numeric text is normalised the same
				// way as in Initialize, so "0080" is stored as "80".
				_memoryMapService.SetParam<TransmitterEthernetPrimaryServerPortNumber>(config, string.IsNullOrEmpty(_primaryServerPortNumber.Value) ? "" : long.Parse(_primaryServerPortNumber.Value).ToString());
				_channel.PrimaryServer.Port = _primaryServerPortNumber.Value;
			}
			// Backup activity follows the check box even when the backup address or port fails
			// validation.
			_channel.BackupServer.IsActive = _backupServerGroup.Checked;
			if (!validates || ValidatorAssistant.FieldValidates(_backupServerAddress))
			{
				_memoryMapService.SetParam<TransmitterEthernetBackupServerAddress>(config, _backupServerGroup.Checked ? _backupServerAddress.Value : "");
				_channel.BackupServer.Address = _backupServerAddress.Value;
			}
			if (!validates || ValidatorAssistant.FieldValidates(_backupServerPortNumber))
			{
				_memoryMapService.SetParam<TransmitterEthernetBackupServerPortNumber>(config, string.IsNullOrEmpty(_backupServerPortNumber.Value) ? "" : long.Parse(_backupServerPortNumber.Value).ToString());
				_channel.BackupServer.Port = _backupServerPortNumber.Value;
			}
			// In DHCP mode the address, mask, gateway and DNS entries are all stored empty
			// whatever the hidden fields hold. Initialize derives the IP type from the stored
			// address on the next load.
			bool isDhcp = IpUtils.IsDhcp((IpType)_networkParameterIP.SelectedItem);
			if (!validates || ValidatorAssistant.FieldValidates(_networkParameterAddress))
			{
				_memoryMapService.SetParam<TransmitterEthernetNetworkParametersAddress>(config, isDhcp ? string.Empty : _networkParameterAddress.Value);
			}
			// Mask and gateway are written without any validation check, unlike the address above.
			_memoryMapService.SetParam<TransmitterEthernetNetworkParametersMask>(config, isDhcp ? string.Empty : _networkParameterMask.Value);
			_memoryMapService.SetParam<TransmitterEthernetNetworkParametersGate>(config, isDhcp ? string.Empty : _networkParameterGate.Value);
			if (_context.CurrentContext.Properties.Support.DNS)
			{
				_memoryMapService.SetParam<TransmitterEthernetNetworkParametersDns1>(config, isDhcp ? string.Empty : _networkParameterDns1.Value);
				_memoryMapService.SetParam<TransmitterEthernetNetworkParametersDns2>(config, isDhcp ? string.Empty : _networkParameterDns2.Value);
			}
			// Every period is written back through SecondsToTenMiliseconds and cast to uint,
			// matching the conversion used when loading.
			double testPeriodSeconds = _testEventsPeriod.SelectedValueInCustomValueType.Value;
			_memoryMapService.SetParam<TransmitterEthernetTestPeriod>(config, (uint)Converters.SecondsToTenMiliseconds(testPeriodSeconds));
			double primaryIntervalSeconds = _primaryIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
			_memoryMapService.SetParam<TransmitterEthernetPrimaryServerInterval>(config, (uint)Converters.SecondsToTenMiliseconds(primaryIntervalSeconds));
			_memoryMapService.SetParam<TransmitterEthernetPrimaryServerNumberOfConnectionAttempts>(config, (uint)_primaryNumberOfConnectionAttempts.Value);
			globalOptions.IsConnectPrimaryServerFirstEth = _primaryAlwaysTryToConnectToPrimaryServer.Checked;
			double backupIntervalSeconds = _backupIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
			_memoryMapService.SetParam<TransmitterEthernetBackupServerInterval>(config, (uint)Converters.SecondsToTenMiliseconds(backupIntervalSeconds));
			_memoryMapService.SetParam<TransmitterEthernetBackupServerNumberOfConnectionAttempts>(config, (uint)_backupNumberOfConnectionAttempts.Value);
			double backupDisconnectSeconds = _backupDisconnectAfter.SelectedValueInCustomValueType.Value;
			_memoryMapService.SetParam<TransmitterEthernetBackupServerDisconnectAfterTime>(config, (uint)Converters.SecondsToTenMiliseconds(backupDisconnectSeconds));
			// Reads the current watchdog options, then WatchdogAssistant combines them with the
			// three watchdog controls into the settings parameter stored on the next line.
			TransmitterWatchdogOptionsParam watchdogOptions = _memoryMapService.GetParam<TransmitterWatchdogOptionsParam>(config, 2);
			WatchdogSettingsParam<TransmitterWatchdogTimeoutParam, TransmitterWatchdogOptionsParam> watchdogSettings = WatchdogAssistant.SetWatchdogParams<TransmitterWatchdogSettingsParam, TransmitterWatchdogTimeoutParam, TransmitterWatchdogOptionsParam>(WatchdogType.Ethernet, watchdogOptions, _isWatchdog, _ethernetReactAfterInactivityTime, _resetDevice);
			_memoryMapService.SetParam(config, watchdogSettings);
			// Stores the global options carrying the primary-first flag set above; this write runs
			// last.
			_memoryMapService.SetParam(config, globalOptions);
			_logger.Info($"{this} updated context");
		}

		private void ClearChannelFromMap(ClearChannelFromMapMessage message)
		{
			// A null ChannelsToClear list becomes false through the null-conditional and
			// coalescing operators, so nothing is cleared. Clearing runs even while the screen is
			// hidden.
			if (message.ChannelsToClear?.Contains(ChannelType) ?? false)
			{
				ClearChannelFromMap(message.Device);
			}
		}

		/// <summary>
		/// Sets the Ethernet priority to 0 and blanks both server addresses and ports. Network,
		/// timing and watchdog values stay in the map unchanged.
		/// </summary>
		private void ClearChannelFromMap(IDevice device)
		{
			_memoryMapService.SetParam<TransmitterEthernetPriority>(device.Config, 0);
			_memoryMapService.SetParam<TransmitterEthernetPrimaryServerAddress>(device.Config, string.Empty);
			_memoryMapService.SetParam<TransmitterEthernetPrimaryServerPortNumber>(device.Config, string.Empty);
			_memoryMapService.SetParam<TransmitterEthernetBackupServerAddress>(device.Config, string.Empty);
			_memoryMapService.SetParam<TransmitterEthernetBackupServerPortNumber>(device.Config, string.Empty);
		}
	}
}
