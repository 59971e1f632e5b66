/*
 * A view model for the Wi-Fi settings page. It builds a tree of list items for network parameters,
 * servers, connection timing and the watchdog, and keeps their visibility in step with the WPS,
 * IP-type and backup-server controls. It answers messenger messages: on a new configuration it
 * reads parameters from the memory map into the controls, and it also joins search, validation and
 * channel clearing. UpdateContext writes the controls back to a device's config and mirrors the
 * server address and port into the device's WifiChannel. Search, Validate and UpdateContext do
 * nothing unless IsShown is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
using Application.Core.Domain.Monitoring;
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

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Acts as both a connection-channel page, identified by ChannelType.Wifi, and a context
    /// updater whose UpdateContext copies the page's controls into a device configuration. A single
    /// instance keeps its controls between configurations, so Initialize overwrites every value it
    /// reads instead of building new items.
    /// </summary>
    public class WifiViewModel : BaseViewModel, IConnectionChannel, IContextUpdater
    {
        #region Properties

        private GroupListItemModel _networkParametersGroup = new GroupListItemModel
        {
            Text = Resource.NetworkParameters
        };
        /// <summary>
        /// The four group properties are the page's top-level sections, and their Items lists are
        /// filled once by InitializeGroups. SetProperty raises the change notification, so swapping
        /// a whole group refreshes the bound view.
        /// </summary>
        public GroupListItemModel NetworkParametersGroup
        {
            get { return _networkParametersGroup; }
            set { SetProperty(ref _networkParametersGroup, value); }
        }

        private GroupListItemModel _serversGroup = new GroupListItemModel
        {
            Text = Resource.Servers
        };
        public GroupListItemModel ServersGroup
        {
            get { return _serversGroup; }
            set { SetProperty(ref _serversGroup, value); }
        }

        private GroupListItemModel _connectionGroup = new GroupListItemModel
        {
            Text = Resource.Connection
        };
        public GroupListItemModel ConnectionGroup
        {
            get { return _connectionGroup; }
            set { SetProperty(ref _connectionGroup, value); }
        }

        private GroupListItemModel _communicationStabilityGroup = new GroupListItemModel
        {
            Text = Resource.CommunicationStability
        };
        public GroupListItemModel CommunicationStabilityGroup
        {
            get { return _communicationStabilityGroup; }
            set { SetProperty(ref _communicationStabilityGroup, value); }
        }

        private readonly HeaderListItemModel _primaryServerGroup = new HeaderListItemModel
        {
            Text = Resource.PrimaryServer
        };
        /// <summary>
        /// Shares the basic-text check with the backup address and the static IP address, and
        /// Validate reports it when it fails. Edits also flow straight into _channel.PrimaryServer
        /// through the ChangeStateAction set in AddActions.
        /// </summary>
        private readonly TextListItemModel _primaryServerAddress = new TextListItemModel(31)
        {
            Text = Resource.Address,
            ValueRegexAction = text => text.IsValidBasicText(),
            Hint = Resource.ServerAddressHint
        };
        private readonly TextNumericPortListItemModel _primaryServerPortNumber;

        /// <summary>
        /// This checkbox item also heads the backup address and port. Toggling it shows or hides
        /// every backup-related control on the page and sets _channel.BackupServer.IsActive.
        /// Initialize ticks it only when the stored backup address is non-blank after trimming.
        /// </summary>
        private readonly CheckableListItemModel _backupServerGroup = new CheckableListItemModel
        {
            Text = Resource.BackupServer
        };
        private readonly TextListItemModel _backupServerAddress = new TextListItemModel(31)
        {
            Text = Resource.Address,
            IsVisible = false,
            ValueRegexAction = text => text.IsValidBasicText(),
            Hint = Resource.ServerAddressHint
        };
        private readonly TextNumericPortListItemModel _backupServerPortNumber;

        /// <summary>
        /// When checked, the network name and password items are hidden. Their values are still
        /// written back on save.
        /// </summary>
        private readonly CheckableListItemModel _networkParameterUseWps = new CheckableListItemModel
        {
            Text = Resource.UseWps
        };
        private readonly PasswordTextListItemModel _networkParameterWifiPassword;
        private readonly TextListItemModel _networkParameterWiFiNetworkName = new TextListItemModel(31)
        {
            Text = Resource.NetworkName,
            IsVisible = true,
            Hint = Resource.NetworkNameHint
        };

        /// <summary>
        /// The five static-address items are children of this combo box and are shown only when the
        /// selected IpType is not DHCP. SelectedItem is always cast to IpType, so the list must
        /// hold only IpType values.
        /// </summary>
        private readonly ComboBoxListItemModel _networkParameterIP = new ComboBoxListItemModel
        {
            Text = Resource.Ip,
            ComboBoxItems = new List<object>
            {
                IpType.DHCP,
                IpType.Static
            }
        };
        private readonly TextListItemModel _networkParameterAddress = new TextListItemModel(15)
        {
            Text = Resource.AddressIP,
            IsVisible = false,
            ValueRegexAction = text => text.IsValidBasicText(),
            Hint = Resource.AddressIPHint
        };
        private readonly TextListItemModel _networkParameterMask = new TextListItemModel(15)
        {
            Text = Resource.Mask,
            IsVisible = false,
            Hint = Resource.MaskHint
        };
        private readonly TextListItemModel _networkParameterGate = new TextListItemModel(15)
        {
            Text = Resource.Gate,
            IsVisible = false,
            Hint = Resource.GateHint
        };
        private readonly TextListItemModel _networkParameterDns1 = new TextListItemModel(15)
        {
            Text = Resource.DNS1,
            IsVisible = false,
            Hint = Resource.DNS1Hint
        };
        private readonly TextListItemModel _networkParameterDns2 = new TextListItemModel(15)
        {
            Text = Resource.DNS2,
            IsVisible = false,
            Hint = Resource.DNS2Hint
        };

        /// <summary>
        /// The custom selector accepts 20 to 259200 in seconds. The value is stored in the map
        /// through TenMilisecondsToSeconds on load and SecondsToTenMiliseconds on save.
        /// </summary>
        private readonly ComboBoxTimeItemModel _testEventsPeriod = new ComboBoxTimeItemModel
        {
            Text = Resource.TestEventsPeriod,
            ComboBoxItems = TimeElementFactory.TestEventsPeriodEthernetElements.Cast<object>().ToList(),
            CustomValueSelector = new NumericListItemModel
            {
                Text = Resource.TestEventsPeriod,
                Min = 20,
                Max = 259200,
                Sufix = Resource.UnitSecondSufix
            },
            CustomValueType = Application.Core.Models.TimeValue.TimeType.Time
        };

        private readonly HeaderListItemModel _connectionPrimaryServerGroup = new HeaderListItemModel
        {
            Text = Resource.PrimaryServer
        };
        private readonly ComboBoxTimeItemModel _primaryIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel
        {
            Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
            ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalEthernetElements.Cast<object>().ToList(),
            CustomValueSelector = new NumericListItemModel
            {
                Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
                Min = 70,
                Max = 1275,
                Sufix = Resource.UnitSecondSufix
            },
            CustomValueType = Application.Core.Models.TimeValue.TimeType.Time
        };
        private readonly SliderListItemModel _primaryNumberOfConnectionAttempts = new SliderListItemModel
        {
            Text = Resource.NumberOfConnectionAttemptsBeforeSwitchingToBackupServer,
            Min = 1,
            Max = 100
        };
        private readonly CheckableListItemModel _primaryAlwaysTryToConnectToPrimaryServer = new CheckableListItemModel
        {
            Text = Resource.AlwaysTryToConnectToPrimaryServerAtFirst
        };

        /// <summary>
        /// The backup connection header and its three children start hidden. The backup checkbox's
        /// action reveals them, and Initialize runs that action at its end.
        /// </summary>
        private readonly HeaderListItemModel _connectionBackupServerGroup = new HeaderListItemModel
        {
            Text = Resource.BackupServer,
            IsVisible = false
        };
        private readonly ComboBoxTimeItemModel _backupIntervalBetweenSubsequentConnectionAttempts = new ComboBoxTimeItemModel
        {
            Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
            ComboBoxItems = TimeElementFactory.SubsequentConnectionsIntervalEthernetElements.Cast<object>().ToList(),
            IsVisible = false,
            CustomValueSelector = new NumericListItemModel
            {
                Text = Resource.IntervalBetweenSubsequentConnectionAttempts,
                Min = 70,
                Max = 1275,
                Sufix = Resource.UnitSecondSufix
            },
            CustomValueType = Application.Core.Models.TimeValue.TimeType.Time
        };
        private readonly SliderListItemModel _backupNumberOfConnectionAttempts = new SliderListItemModel
        {
            Text = Resource.NumberOfConnectionAttemptsBeforeSwitchingToPrimaryServer,
            IsVisible = false,
            Min = 1,
            Max = 100
        };
        /// <summary>
        /// A stored zero loads as the ElemOff entry rather than going through LoadValueFrom. The
        /// custom range is 15 to 86400 seconds.
        /// </summary>
        private readonly ComboBoxTimeItemModel _backupDisconnectAfter = new ComboBoxTimeItemModel
        {
            Text = Resource.DisconnectAfter,
            ComboBoxItems = TimeElementFactory.BackupServerDisconnectTimeElements.Cast<object>().ToList(),
            IsVisible = false,
            CustomValueSelector = new NumericListItemModel
            {
                Text = Resource.DisconnectAfter,
                Min = 15,
                Max = 86400,
                Sufix = Resource.UnitSecondSufix
            },
            CustomValueType = Application.Core.Models.TimeValue.TimeType.Time
        };

        private readonly CheckableListItemModel _isWatchdog = new CheckableListItemModel
        {
            Text = Resource.MonitorEventState__StateGeneral__WIFI_WATCHDOG
        };
        /// <summary>
        /// Unlike the other time combos it uses TimeType.TimeLong and has no custom value selector,
        /// so only the WatchdogElements entries can be picked.
        /// </summary>
        private readonly ComboBoxTimeItemModel _resetAfterTime = new ComboBoxTimeItemModel
        {
            Text = Resource.AfterTime,
            ComboBoxItems = TimeElementFactory.WatchdogElements.Cast<object>().ToList(),
            CustomValueType = Application.Core.Models.TimeValue.TimeType.TimeLong
        };
        private readonly CheckableListItemModel _resetDevice = new CheckableListItemModel
        {
            Text = Resource.DeviceReset
        };

        private readonly IMemoryMapService _memoryMapService;
        private readonly IDataContext _context;

        /// <summary>
        /// The live channel model for the observed device. The server address, port and
        /// backup-active state are mirrored into it as soon as they are edited. It starts as a
        /// fresh WifiChannel so the change actions have a target before ViewAppearing replaces it
        /// with the device's own channel.
        /// </summary>
        private WifiChannel _channel;

        #endregion

        #region Constructors

        public WifiViewModel(IMemoryMapService memoryMapService, IDataContext context)
        {
            _memoryMapService = memoryMapService;
            _context = context;
            Title = Resource.Wifi;

            // These three items are built in the constructor rather than in field initializers
            // because they need the _messenger instance member, which a C# field initializer
            // cannot reference.
            _networkParameterWifiPassword = new PasswordTextListItemModel(63, _messenger)
            {
                Text = Resource.Password,
                IsVisible = true,
                CanPeek = true,
                IsNumericOnly = false,
                Hint = Resource.EnterPassword
            };
            _primaryServerPortNumber = new TextNumericPortListItemModel(5, _messenger)
            {
                Text = Resource.Port,
                ValueRegexAction = text => text.IsValidPort(),
                Hint = Resource.PortNumberHint
            };
            _backupServerPortNumber = new TextNumericPortListItemModel(5, _messenger)
            {
                Text = Resource.Port,
                ValueRegexAction = text => text.IsValidPort(),
                Hint = Resource.PortNumberHint,
                IsVisible = false
            };

            _channel = new WifiChannel();

            // Groups are wired before the actions, and both happen before the subscriptions, so
            // any message that arrives already finds a complete item tree and working change
            // actions.
            InitializeGroups();
            AddActions();
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            _subscriptionTokens.Add(_messenger.Subscribe<ClearChannelFromMapMessage>(ClearChannelFromMap));
        }

        #endregion

        #region Interface implementations

        /// <summary>
        /// Set from outside. When false, Search, Validate and UpdateContext return at once.
        /// Initialize and ClearChannelFromMap still run, so a hidden page keeps loading values and
        /// can clear its channel.
        /// </summary>
        public bool IsShown { get; set; }

        public ChannelType ChannelType => ChannelType.Wifi;
        #endregion

        #region Methods

        /// <summary>
        /// Collects matches from all four sections into one result group headed by the page title.
        /// The group is added to the message even when SearchAssistant adds nothing to it.
        /// </summary>
        private void Search(SearchMessage message)
        {
            if (!IsShown) return;
            var list = new SearchedElementsGroup
            {
                Header = Title
            };
            SearchAssistant.AddGroup(this, NetworkParametersGroup,
                list, message.SearchText);
            SearchAssistant.AddGroup(this, ServersGroup,
                list, message.SearchText);
            SearchAssistant.AddGroup(this, ConnectionGroup,
                list, message.SearchText);
            SearchAssistant.AddGroup(this, CommunicationStabilityGroup,
                list, message.SearchText);

            message.SearchElementsGroups.Add(list);
        }

        /// <summary>
        /// Rebinds _channel to the Wi-Fi channel of the observed device each time the page appears.
        /// From then on, edits to the server fields go to that device's channel object.
        /// </summary>
        public override void ViewAppearing()
        {
            _channel = (WifiChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Wifi);
        }

        /// <summary>
        /// Checks only the two server addresses, the two ports and the static IP address. Each
        /// failure is tagged with a breadcrumb such as "Wifi -&gt; Primary server" so the error
        /// list can point back to this page.
        /// </summary>
        private void Validate(ValidateMessage message)
        {
            if (!IsShown) return;
            message.AddIfWrong(_primaryServerAddress, Resource.Wifi + " -> " + Resource.PrimaryServer, this);
            message.AddIfWrong(_primaryServerPortNumber, Resource.Wifi + " -> " + Resource.PrimaryServer, this);
            message.AddIfWrong(_backupServerAddress, Resource.Wifi + " -> " + Resource.BackupServer, this);
            message.AddIfWrong(_backupServerPortNumber, Resource.Wifi + " -> " + Resource.BackupServer, this);
            message.AddIfWrong(_networkParameterAddress, Resource.Wifi + " -> " + Resource.NetworkParameters, this);
        }

        /// <summary>
        /// Builds the nesting the view and SearchAssistant walk. Child lists hang off the header,
        /// checkbox and combo items, so toggling a parent's visibility logic only has to touch its
        /// own children.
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
                _networkParameterGate,
                _networkParameterDns1,
                _networkParameterDns2
            };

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

            NetworkParametersGroup.Items = new List<ListItemModel>
            {
                _networkParameterUseWps,
                _networkParameterWiFiNetworkName,
                _networkParameterWifiPassword,
                _networkParameterIP
            };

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

            _isWatchdog.Items = new List<ListItemModel>
            {
                _resetAfterTime,
                _resetDevice
            };

            CommunicationStabilityGroup.Items = new List<ListItemModel>
            {
                _isWatchdog
            };
        }

        private void AddActions()
        {
            // WPS replaces manual credentials, so the name and password are visible only while WPS
            // is off.
            _networkParameterUseWps.ChangeStateAction = () =>
            {
                _networkParameterWiFiNetworkName.IsVisible = !_networkParameterUseWps.Checked;
                _networkParameterWifiPassword.IsVisible = !_networkParameterUseWps.Checked;
            };
            _networkParameterIP.ChangeStateAction = () =>
            {
                var isDhcp = ((IpType) _networkParameterIP.SelectedItem).IsDhcp();
                _networkParameterAddress.IsVisible = !isDhcp;
                _networkParameterMask.IsVisible = !isDhcp;
                _networkParameterGate.IsVisible = !isDhcp;
                _networkParameterDns1.IsVisible = !isDhcp;
                _networkParameterDns2.IsVisible = !isDhcp;
            };
            // Besides showing the backup fields, this also shows or hides the primary server's
            // attempt count and its always-try-primary option, which are visible only while a
            // backup server is active.
            _backupServerGroup.ChangeStateAction = () =>
            {
                var isActive = _backupServerGroup.Checked;
                _channel.BackupServer.IsActive = isActive;
                _primaryNumberOfConnectionAttempts.IsVisible = isActive;
                _primaryAlwaysTryToConnectToPrimaryServer.IsVisible = isActive;
                _backupServerAddress.IsVisible = isActive;
                _backupServerPortNumber.IsVisible = isActive;
                _connectionBackupServerGroup.IsVisible = isActive;
                _backupIntervalBetweenSubsequentConnectionAttempts.IsVisible = isActive;
                _backupNumberOfConnectionAttempts.IsVisible = isActive;
                _backupDisconnectAfter.IsVisible = isActive;
            };

            // These four actions push each edit into _channel immediately. UpdateContext later
            // writes the same values again into the fresh channel and the config.
            _primaryServerAddress.ChangeStateAction = () =>
            {
                _channel.PrimaryServer.Address = _primaryServerAddress.Value;
            };
            _primaryServerPortNumber.ChangeStateAction = () =>
            {
                _channel.PrimaryServer.Port = _primaryServerPortNumber.Value;
            };
            _backupServerAddress.ChangeStateAction = () =>
            {
                _channel.BackupServer.Address = _backupServerAddress.Value;
            };
            _backupServerPortNumber.ChangeStateAction = () =>
            {
                _channel.BackupServer.Port = _backupServerPortNumber.Value;
            };
        }

        /// <summary>
        /// Loads every control from the current context's config, not from the device passed to
        /// UpdateContext. Port strings are normalised through long.TryParse: for example "0080"
        /// becomes "80", and "abc" or an empty string becomes an empty field.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;
            // cpxOptions holds the global option flags read here for WPS and the primary-first
            // behaviour. In UpdateContext the same parameter type is read, changed and written
            // back once at the end.
            var cpxOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);

            _networkParameterWiFiNetworkName.Value = _memoryMapService.GetParam<CpxNetworkParameterWifiName>(config).Value;
            _networkParameterWifiPassword.Value = _memoryMapService.GetParam<CpxNetworkParameterWifiPassword>(config).Value;
            _networkParameterUseWps.Checked = cpxOptions.WiFiWpsEnable;

            _primaryServerAddress.Value = _memoryMapService.GetParam<CpxWiFiPrimaryServerAddress>(config).Value;
            _primaryServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<CpxWiFiPrimaryServerPortNumber>(config).Value, out var primaryPort) ? primaryPort.ToString() : string.Empty;

            string backupServerAddress = _memoryMapService.GetParam<CpxWiFiBackupServerAddress>(config).Value.Trim();
            _backupServerAddress.Value = backupServerAddress;
            _backupServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<CpxWiFiBackupServerPortNumber>(config).Value, out var backupPort) ? backupPort.ToString() : string.Empty;
            // Uses the trimmed address, so an address of only spaces loads as an unchecked backup
            // server with an empty address field.
            _backupServerGroup.Checked = !string.IsNullOrEmpty(backupServerAddress);

            string ipAddressValue = _memoryMapService.GetParam<CpxWiFiNetworkParametersAddress>(config).Value;
            _networkParameterAddress.Value = ipAddressValue;
            _networkParameterMask.Value = _memoryMapService.GetParam<CpxWiFiNetworkParametersMask>(config).Value;
            _networkParameterGate.Value = _memoryMapService.GetParam<CpxWiFiNetworkParametersGate>(config).Value;
            _networkParameterDns1.Value = _memoryMapService.GetParam<CpxWiFiNetworkParametersDns1>(config).Value;
            _networkParameterDns2.Value = _memoryMapService.GetParam<CpxWiFiNetworkParametersDns2>(config).Value;
            // The IP type is derived from the stored address alone, so an empty stored address,
            // which is what a DHCP save writes, selects whatever GetIpType maps it to.
            _networkParameterIP.SelectedItem = ipAddressValue.GetIpType();

            double testPeriod = _memoryMapService.GetParam<CpxWiFiTestPeriod>(config).Value.TenMilisecondsToSeconds();
            _testEventsPeriod.LoadValueFrom(testPeriod);

            double primaryInterval = _memoryMapService.GetParam<CpxWiFiPrimaryServerInterval>(config).Value.TenMilisecondsToSeconds();
            _primaryIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(primaryInterval);
            _primaryNumberOfConnectionAttempts.Value = _memoryMapService.GetParam<CpxWiFiPrimaryServerNumberOfConnectionAttempts>(config).Value;
            // The map stores the inverse flag, so a false IsNotConnectPrimaryServerFirstWifi shows
            // as a ticked "always try primary first".
            _primaryAlwaysTryToConnectToPrimaryServer.Checked = !cpxOptions.IsNotConnectPrimaryServerFirstWifi;

            double backupInterval = _memoryMapService.GetParam<CpxWiFiBackupServerInterval>(config).Value.TenMilisecondsToSeconds();
            // A stored zero interval is treated as unset and selects the Elem10600 entry instead
            // of being loaded as a zero-second time. Other values go through LoadValueFrom with
            // TimeType.Time passed explicitly.
            if (backupInterval == 0)
                _backupIntervalBetweenSubsequentConnectionAttempts.SelectedItem = TimeElement.Elem10600;
            else
                _backupIntervalBetweenSubsequentConnectionAttempts.LoadValueFrom(Application.Core.Models.TimeValue.TimeType.Time, backupInterval);
            uint numberOfConnectionAttempts = _memoryMapService.GetParam<CpxWiFiBackupServerNumberOfConnectionAttempts>(config).Value;
            // Zero attempts is replaced by the parameter type's Default, so the slider never loads
            // below its minimum of 1 from an empty map. For example, a stored 0 shows Default,
            // while a stored 5 shows 5.
            _backupNumberOfConnectionAttempts.Value = numberOfConnectionAttempts == 0 ? CpxWiFiBackupServerNumberOfConnectionAttempts.Default : numberOfConnectionAttempts;
            double mobileDisconnectAfter = _memoryMapService.GetParam<CpxWiFiBackupServerDisconnectAfterTime>(config).Value.TenMilisecondsToSeconds();
            if (mobileDisconnectAfter == 0)
                _backupDisconnectAfter.SelectedItem = TimeElement.ElemOff;
            else
                _backupDisconnectAfter.LoadValueFrom(mobileDisconnectAfter);

            var watchdogParams = _memoryMapService.GetParam<CpxWatchdogSettingsParam>(config, WatchdogType.Wifi);
            // The Wi-Fi watchdog parameter is unpacked into the enable checkbox, the timeout combo
            // and the reset-device checkbox. GetWatchdogParams in UpdateContext packs the same
            // three controls back.
            WatchdogAssistant.SetWatchdogControls<CpxWatchdogTimeoutParam, CpxWatchdogOptionsParam>(_isWatchdog, _resetAfterTime, _resetDevice, watchdogParams);

            // Run explicitly so that the visibility of the backup items and
            // _channel.BackupServer.IsActive match the Checked value just loaded. This happens
            // whether or not assigning Checked fires the action itself.
            _backupServerGroup.ChangeStateAction();
        }

        /// <summary>
        /// Writes the controls into device.Config and the device's Wi-Fi channel. When validates is
        /// true, each validated field is written only if it passes, so a bad field keeps its old
        /// stored value while the other fields are still saved. When validates is false, everything
        /// is written as it stands.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!IsShown) return;

            // The channel is fetched again here so the mirrored server values land on the device
            // being saved, even if ViewAppearing has not run since it changed.
            _channel = (WifiChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Wifi);
            var config = device.Config;
            #region CPX params

            var cpxOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);

            if (!validates || _primaryServerAddress.FieldValidates())
            {
                _memoryMapService.SetParam<CpxWiFiPrimaryServerAddress>(config, _primaryServerAddress.Value);
                _channel.PrimaryServer.Address = _primaryServerAddress.Value;
            }

            if (!validates || _primaryServerPortNumber.FieldValidates())
            {
                // Strips leading zeros before storing. For example, "0443" is stored as "443", and
                // an empty field is stored as an empty string. The channel receives the raw text,
                // not the normalised one.
                _memoryMapService.SetParam<CpxWiFiPrimaryServerPortNumber>(config, string.IsNullOrEmpty(_primaryServerPortNumber.Value) ? "" : long.Parse(_primaryServerPortNumber.Value).ToString());
                _channel.PrimaryServer.Port = _primaryServerPortNumber.Value;
            }

            // Written without validation, so switching the backup server off takes effect on the
            // channel even when the backup address or port is invalid.
            _channel.BackupServer.IsActive = _backupServerGroup.Checked;
            if (!validates || _backupServerAddress.FieldValidates())
            {
                _memoryMapService.SetParam<CpxWiFiBackupServerAddress>(config, _backupServerGroup.Checked ? _backupServerAddress.Value : "");
                _channel.BackupServer.Address = _backupServerAddress.Value;
            }

            if (!validates || _backupServerPortNumber.FieldValidates())
            {
                _memoryMapService.SetParam<CpxWiFiBackupServerPortNumber>(config, string.IsNullOrEmpty(_backupServerPortNumber.Value) ? "" : long.Parse(_backupServerPortNumber.Value).ToString());
                _channel.BackupServer.Port = _backupServerPortNumber.Value;
            }

            // With DHCP selected, the address, mask, gateway and both DNS entries are all stored
            // as empty strings. Only the address write depends on validation, and mask, gateway
            // and DNS are written without any check.
            bool isDhcp = ((IpType) _networkParameterIP.SelectedItem).IsDhcp();
            if (!validates || _networkParameterAddress.FieldValidates())
            {
                _memoryMapService.SetParam<CpxWiFiNetworkParametersAddress>(config, isDhcp ? "" : _networkParameterAddress.Value);
            }
            _memoryMapService.SetParam<CpxWiFiNetworkParametersMask>(config, isDhcp ? "" : _networkParameterMask.Value);
            _memoryMapService.SetParam<CpxWiFiNetworkParametersGate>(config, isDhcp ? "" : _networkParameterGate.Value);
            _memoryMapService.SetParam<CpxWiFiNetworkParametersDns1>(config, isDhcp ? "" : _networkParameterDns1.Value);
            _memoryMapService.SetParam<CpxWiFiNetworkParametersDns2>(config, isDhcp ? "" : _networkParameterDns2.Value);

            // This changes only the in-memory cpxOptions object. It reaches the config only
            // through the SetParam call near the end of this method.
            cpxOptions.WiFiWpsEnable = _networkParameterUseWps.Checked;
            _memoryMapService.SetParam<CpxNetworkParameterWifiName>(config, _networkParameterWiFiNetworkName.Value);
            _memoryMapService.SetParam<CpxNetworkParameterWifiPassword>(config, _networkParameterWifiPassword.Value);

            double testPeriodValue = _testEventsPeriod.SelectedValueInCustomValueType.Value;
            // Each time value is converted from seconds back to the map's unit and then truncated
            // to uint by the cast. A value that converts to a fractional result loses its
            // fraction.
            _memoryMapService.SetParam<CpxWiFiTestPeriod>(config, (uint)testPeriodValue.SecondsToTenMiliseconds());

            double primaryIntervalValue = _primaryIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<CpxWiFiPrimaryServerInterval>(config, (uint)primaryIntervalValue.SecondsToTenMiliseconds());
            _memoryMapService.SetParam<CpxWiFiPrimaryServerNumberOfConnectionAttempts>(config, (uint)_primaryNumberOfConnectionAttempts.Value);
            // The inverse of the load in Initialize: unticking "always try primary first" stores
            // true.
            cpxOptions.IsNotConnectPrimaryServerFirstWifi = !_primaryAlwaysTryToConnectToPrimaryServer.Checked;

            double backupIntervalValue = _backupIntervalBetweenSubsequentConnectionAttempts.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<CpxWiFiBackupServerInterval>(config, (uint)backupIntervalValue.SecondsToTenMiliseconds());
            _memoryMapService.SetParam<CpxWiFiBackupServerNumberOfConnectionAttempts>(config, (uint)_backupNumberOfConnectionAttempts.Value);
            double backupDisconnectAfterValue = _backupDisconnectAfter.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<CpxWiFiBackupServerDisconnectAfterTime>(config, (uint)backupDisconnectAfterValue.SecondsToTenMiliseconds());

            // to aktualizuje listę CPX, więc muszę to zrobić przed innymi typami parametrów
            var watchdogParams = WatchdogAssistant.GetWatchdogParams<CpxWatchdogSettingsParam, CpxWatchdogTimeoutParam, CpxWatchdogOptionsParam>(WatchdogType.Wifi, _isWatchdog, _resetAfterTime, _resetDevice);
            // The watchdog parameter is built from the three stability controls for
            // WatchdogType.Wifi and stored before cpxOptions is written.
            _memoryMapService.SetParam(config, watchdogParams);

            #endregion

            #region CPX params

            // cpxOptions was read at the start of this method, so this write carries the WPS and
            // primary-first flags together with whatever else that object held when it was read.
            _memoryMapService.SetParam(config, cpxOptions);

            #endregion

            _logger.Info($"{this} updated context");
        }

        /// <summary>
        /// Acts only when the message lists the Wi-Fi channel. A null ChannelsToClear list is
        /// treated as not listing it.
        /// </summary>
        private void ClearChannelFromMap(ClearChannelFromMapMessage message)
        {
            if (message.ChannelsToClear?.Contains(ChannelType) == true)
                ClearChannelFromMap(message.Device);
        }

        /// <summary>
        /// Clears the Wi-Fi channel by setting its priority to 0 and blanking both server addresses
        /// and ports. Network credentials, IP settings, timings and the watchdog stay in the map,
        /// and this page's controls are not refreshed.
        /// </summary>
        private void ClearChannelFromMap(IDevice device)
        {
            _memoryMapService.SetParam<CpxWifiPriority>(device.Config, 0);

            //connection
            _memoryMapService.SetParam<CpxWiFiPrimaryServerAddress>(device.Config, string.Empty);
            _memoryMapService.SetParam<CpxWiFiPrimaryServerPortNumber>(device.Config, string.Empty);
            _memoryMapService.SetParam<CpxWiFiBackupServerAddress>(device.Config, string.Empty);
            _memoryMapService.SetParam<CpxWiFiBackupServerPortNumber>(device.Config, string.Empty);
        }

        #endregion
    }
}
