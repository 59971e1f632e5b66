using Application.Core;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Resource = Application.Core.Resources.Resource;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// View model for the transmitter settings screen. It fills its controls from the memory map on
    /// each NewConfigurationMessage, hides rows the device does not support, and writes them back
    /// in UpdateContext.
    /// </summary>
    public class TransmitterSettingsViewModel : BaseViewModel, IContextUpdater, IViewModelWithAdvancedScope
    {
        #region Fields

        private GroupListItemModel _accessAndAuthorizationGroup;
        private bool _isInstallerMode;
        private bool _isExpanded;
        protected readonly ComboBoxListItemModel _siaDcEncryptionKey;

        private readonly PasswordTextListItemModel _simCard1Pin;
        private readonly PasswordTextListItemModel _serviceCode;
        private readonly PasswordTextListItemModel _intallerCode;
        private readonly PasswordTextListItemModel _userCode;
        private readonly PasswordTextListItemModel _monitorCode;
        private readonly PasswordTextListItemModel _firmwareCode;
        private readonly CheckableListItemModel _useMonitorCode;
        private readonly CheckableListItemModel _useFirmwareCode;

        private GroupListItemModel _locksGroup;
        private readonly CheckableListItemModel _isDefaultsRestoralLock;
        private readonly CheckableListItemModel _isCommunicationParametersLock;
        private readonly CheckableListItemModel _embeddedWWWServer;
        private readonly CheckableListItemModel _temporarilyBlockAccess;

        private GroupListItemModel _communicationStabilityGroup;
        private readonly HexTextListItemModel _cidAccountNumber;
        /// <summary>
        /// The custom SIA DC-09 key from the dialog. Empty means no custom key.
        /// </summary>
        protected string EncryptionKeyValueSiaDc09;
        private readonly ComboBoxTimeItemModel _reportPowerFailureLongerThan;
        private readonly CheckableListItemModel _isSleepWhenBatteryVoltageLessThan;
        private readonly SliderFloatingListItemModel _sleepWhenBatteryVoltageLessThan;
        private readonly SliderFloatingListItemModel _sleepWhenLowDcVoltage;
        private readonly CheckableListItemModel _isGsmWatchdog;
        private readonly ComboBoxTimeItemModel _gsmReactAfterInactivityTime;
        private readonly CheckableListItemModel _gsmResetDevice;
        private DeviceSupportedProperties _support;

        private readonly PasswordTextListItemModel _simCard2Pin;
        private readonly CheckableListItemModel _isDualSim;
        private readonly CheckableListItemModel _isTestInactiveSimCard;
        private readonly SliderListItemModel _testInactiveSimCardEveryPeriod;
        private readonly CheckableListItemModel _enableNonVolatileEvents;

        private GroupListItemModel _smartConnectGroup;
        private readonly CheckableListItemModel _smartConnectEnabled;
        private readonly ComboBoxListItemModel _smartConnectModel;
        private readonly PasswordTextListItemModel _smartConnectInstallerCode;

        private GroupListItemModel _communicationWithMonitoringStationGroup;
        private readonly ComboBoxListItemModel _protocolType;
        private readonly LabelListItemModel _reportingFormatModel;
        /// <summary>
        /// The limit is counted in hex characters. The UTF-8 limit is half of it because each byte
        /// takes two hex digits, so 32 hex characters allow 16 UTF-8 bytes.
        /// </summary>
        private readonly int _siaEncryptionKeyMaxLength = 32;
        /// <summary>
        /// Initialize compares the stored key against this default to decide between None and
        /// Custom, and the protocol change action writes it when the user picks SIA DC-09.
        /// </summary>
        protected readonly string DefaultSiaDc09Key = string.Empty;
        /// <summary>
        /// This is written as the TCP key whenever OSM is selected, both when the protocol changes
        /// and in UpdateContext.
        /// </summary>
        protected readonly string DefaultOsmKey = "000102030405060708090A0B0C0D0E0F101112131415161718191A1B1C1D1E1";

        private readonly IMemoryMapService _memoryMapService;
        private readonly IDataContext _context;
        /// <summary>
        /// Set for the whole of Initialize. It stops the protocol and encryption-key change actions
        /// from replacing the stored TCP key with a default, or opening the key dialog, while
        /// values are only being loaded.
        /// </summary>
        private bool _initializing;
        #endregion

        #region Properties

        public override string Title => Resource.TransmitterSettings;
        public GroupListItemModel AccessAndAuthorizationGroup
        {
            get { return _accessAndAuthorizationGroup; }
            set { SetProperty(ref _accessAndAuthorizationGroup, value); }
        }
        public bool IsInstallerMode
        {
            get { return _isInstallerMode; }
            set
            {
                SetProperty(ref _isInstallerMode, value);
                // Both display flags depend on installer mode, so the bindings are notified here.
                RaisePropertyChanged(() => ShouldDisplayLocks);
                RaisePropertyChanged(() => ShouldDisplayAccess);
                RaisePropertyChanged(() => ShouldDisplayCommunicationWithMonitoringStation);
            }
        }
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { SetProperty(ref _isExpanded, value); }
        }
        public GroupListItemModel LocksGroup
        {
            get { return _locksGroup; }
            set { SetProperty(ref _locksGroup, value); }
        }
        public GroupListItemModel CommunicationStabilityGroup
        {
            get { return _communicationStabilityGroup; }
            set { SetProperty(ref _communicationStabilityGroup, value); }
        }
        public bool IsUpdating { get; set; }
        /// <summary>
        /// Locks are shown only outside installer mode and only on devices that support them.
        /// </summary>
        public bool ShouldDisplayLocks => (Support?.Locks ?? false) && !IsInstallerMode;
        /// <summary>
        /// In installer mode the access group holds only the user code, so it is shown only when
        /// the device supports one.
        /// </summary>
        public bool ShouldDisplayAccess => (Support?.UserCode ?? false) || !IsInstallerMode;
        public bool ShouldDisplaySmartConnect => Support?.SmartConnect ?? false;
        public bool ShouldDisplayCommunicationWithMonitoringStation => (Support?.SiaIpDc09 ?? false) && !IsInstallerMode;
        public DeviceSupportedProperties Support
        {
            get { return _support; }
            set
            {
                SetProperty(ref _support, value);
                RaisePropertyChanged(() => ShouldDisplayLocks);
                RaisePropertyChanged(() => ShouldDisplaySmartConnect);
                RaisePropertyChanged(() => ShouldDisplayCommunicationWithMonitoringStation);
            }
        }
        public GroupListItemModel SmartConnectGroup
        {
            get { return _smartConnectGroup; }
            set { SetProperty(ref _smartConnectGroup, value); }
        }
        public GroupListItemModel CommunicationWithMonitoringStationGroup
        {
            get { return _communicationWithMonitoringStationGroup; }
            set { SetProperty(ref _communicationWithMonitoringStationGroup, value); }
        }
        #endregion

        #region Constructors

        public TransmitterSettingsViewModel(IMemoryMapService memoryMapService, IDataContext context)
        {
            _accessAndAuthorizationGroup = new GroupListItemModel { Text = Resource.AccessAndAuthorization };

            _siaDcEncryptionKey = new ComboBoxListItemModel
            {
                Text = Resource.EncryptionKey,
                ComboBoxItems = new List<object>
                {
                    Resource.None,
                    Resource.Custom
                },
                ExtraData = "ENCRYPTION"
            };
            _useMonitorCode = new CheckableListItemModel { Text = Resource.DeviceStateCode };
            _useFirmwareCode = new CheckableListItemModel { Text = Resource.FirmwareChangeCode };

            _locksGroup = new GroupListItemModel { Text = Resource.Locks };
            _isDefaultsRestoralLock = new CheckableListItemModel { Text = Resource.DefaultsRestoral };
            _isCommunicationParametersLock = new CheckableListItemModel { Text = Resource.CommunicationParameters };
            _embeddedWWWServer = new CheckableListItemModel { Text = Resource.WWWServer };
            _temporarilyBlockAccess = new CheckableListItemModel { Text = Resource.TemporarilyBlockAccessAfterThreeFailedAuthorizationAttempts };

            _communicationStabilityGroup = new GroupListItemModel { Text = Resource.PowerSupplyAndCommunicationStability };
            // Hidden until SIA DC-09 is selected. Only hex characters are accepted.
            _cidAccountNumber = new HexTextListItemModel(4)
            {
                Text = Resource.CidAccountNumber,
                Value = string.Empty,
                Hint = Resource.EnterAccountNumber,
                ValueRegexAction = Functions.IsOnlyHexCharacters,
                IsVisible = false
            };
            EncryptionKeyValueSiaDc09 = string.Empty;
            // Fixed TimeElement choices. Initialize converts the stored value to seconds before
            // LoadValueFrom selects one.
            _reportPowerFailureLongerThan = new ComboBoxTimeItemModel
            {
                Text = Resource.ReportPowerFailureLongerThan,
                ComboBoxItems = new List<object>
                {
                    (TimeElement)1000017,
                    (TimeElement)1000020,
                    (TimeElement)1000022,
                    (TimeElement)1000029,
                    (TimeElement)1000030,
                    (TimeElement)1000033,
                    (TimeElement)1000035,
                    (TimeElement)1000037,
                    (TimeElement)1000038,
                    (TimeElement)1000041,
                    (TimeElement)1000045,
                    (TimeElement)1000048,
                    (TimeElement)1000051,
                    (TimeElement)1000052,
                    (TimeElement)1000053,
                    (TimeElement)1000054,
                    (TimeElement)1000055,
                    (TimeElement)1000056,
                    (TimeElement)1000057
                },
                CustomValueType = TimeValue.TimeType.Longer
            };
            _isSleepWhenBatteryVoltageLessThan = new CheckableListItemModel { Text = Resource.SleepWhenBatteryVoltage };
            // Volts from 8 to 12 in 0.1 steps, stored as millivolts.
            _sleepWhenBatteryVoltageLessThan = new SliderFloatingListItemModel
            {
                Text = Resource.LessThan,
                Sufix = Resource.UnitVoltSufix,
                Min = 8,
                Max = 12,
                TickFrequency = 0.1
            };
            _sleepWhenLowDcVoltage = new SliderFloatingListItemModel
            {
                Text = $"{Resource.LowDcVoltage} {Resource.LessThan.ToLower()}",
                Sufix = Resource.UnitVoltSufix,
                Min = 8,
                Max = 13,
                TickFrequency = 0.1
            };
            _isGsmWatchdog = new CheckableListItemModel
            {
                Text = Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG
            };
            _gsmReactAfterInactivityTime = new ComboBoxTimeItemModel
            {
                Text = Resource.AfterTime,
                ComboBoxItems = TimeElementFactory.WatchdogElements.Cast<object>().ToList(),
                CustomValueType = TimeValue.TimeType.Watchdog
            };
            _gsmResetDevice = new CheckableListItemModel { Text = Resource.DeviceReset };

            _isDualSim = new CheckableListItemModel { Text = Resource.UseBackupSimCard };
            _isTestInactiveSimCard = new CheckableListItemModel { Text = Resource.TestInactiveSimCard };
            // Hours between tests of the inactive SIM, from 1 to 24.
            _testInactiveSimCardEveryPeriod = new SliderListItemModel
            {
                Text = Resource.EveryPeriod,
                Min = 1,
                Max = 24,
                Sufix = Resource.UnitHoursSufix,
                LargeChange = 3
            };
            _enableNonVolatileEvents = new CheckableListItemModel { Text = Resource.EnableNonVolatileEventsMonitoring };

            _smartConnectGroup = new GroupListItemModel() { Text = Resource.SmartConnectKeypadConnection };
            _smartConnectEnabled = new CheckableListItemModel { Text = Resource.Active };
            _smartConnectModel = new ComboBoxListItemModel
            {
                Text = Resource.SmartConnectPanelModel,
                ComboBoxItems = new List<object>
                {
                    SmartConnectDeviceType.CPM_NOT_CONNECTED,
                    SmartConnectDeviceType.MTTransmitter1,
                    SmartConnectDeviceType.MSESTransmitter1,
                    SmartConnectDeviceType.MSHSTransmitter1,
                    SmartConnectDeviceType.MWHSTransmitter1,
                    SmartConnectDeviceType.MKESTransmitter1,
                    SmartConnectDeviceType.MKMWSTransmitter1,
                    SmartConnectDeviceType.MDUALTransmitter1,
                    SmartConnectDeviceType.MSTransmitter2,
                    SmartConnectDeviceType.MCTransmitter2,
                    SmartConnectDeviceType.MPTransmitter2,
                    SmartConnectDeviceType.MSHWSPlusTransmitter
                }
            };

            _communicationWithMonitoringStationGroup = new GroupListItemModel { Text = Resource.CommunicationWithAMonitoringStation };
            _protocolType = new ComboBoxListItemModel
            {
                Text = Resource.Protocol,
                ComboBoxItems = new List<object> { MonitoringStationProtocolType.ValnotecOsm, MonitoringStationProtocolType.SiaIpDc09 }
            };
            _reportingFormatModel = new LabelListItemModel { Header = Resource.Reportingformat, Text = Resource.Cid };

            _memoryMapService = memoryMapService;
            _context = context;

            _serviceCode = new PasswordTextListItemModel(7, _messenger)
            {
                Text = Resource.ServiceCode,
                CanPeek = true,
                ValueRegexAction = Functions.IsCodeText,
                Hint = Resource.EnterServiceCode
            };
            _intallerCode = new PasswordTextListItemModel(7, _messenger)
            {
                Text = Resource.InstallerCode,
                CanPeek = true,
                ValueRegexAction = Functions.IsCodeText,
                Hint = Resource.EnterInstallerCode
            };
            // Digits only, and may be left empty.
            _userCode = new PasswordTextListItemModel(31, _messenger)
            {
                Text = Resource.UserCode,
                CanPeek = true,
                ValueRegexAction = Functions.IsOnlyDigitsEmptyable,
                Hint = Resource.EnterUserCode
            };
            _monitorCode = new PasswordTextListItemModel(7, _messenger)
            {
                Text = Resource.DeviceStateCode,
                CanPeek = true,
                ValueRegexAction = Functions.IsCodeText,
                Hint = Resource.EnterDeviceStateCode
            };
            _firmwareCode = new PasswordTextListItemModel(7, _messenger)
            {
                Text = Resource.FirmwareChangeCode,
                CanPeek = true,
                ValueRegexAction = Functions.IsCodeText,
                Hint = Resource.EnterFirmwareChangeCode
            };
            // A SIM PIN is limited to 8 characters.
            _simCard1Pin = new PasswordTextListItemModel(15, _messenger)
            {
                Text = Resource.SimCardPinTemplate.Replace("{0}", "1"),
                CanPeek = true,
                MaxLength = 8,
                Hint = Resource.EnterSimCardPin
            };
            _simCard2Pin = new PasswordTextListItemModel(15, _messenger)
            {
                Text = Resource.SimCardPinTemplate.Replace("{0}", "2"),
                CanPeek = true,
                MaxLength = 8,
                Hint = Resource.EnterSimCardPin
            };
            // Both calls read _context.CurrentContext.Properties.Support, so a current context
            // with properties must exist when this view model is constructed.
            InitializeGroups();
            AddActions();

            // Strong references keep these handlers, and so this view model, alive for as long as
            // the subscriptions exist.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
        }

        private void Search(SearchMessage message)
        {
            var group = new SearchedElementsGroup { Header = Title };
            SearchAssistant.AddGroup(this, _accessAndAuthorizationGroup, group, message.SearchText);
            SearchAssistant.AddGroup(this, _locksGroup, group, message.SearchText);
            SearchAssistant.AddGroup(this, _communicationStabilityGroup, group, message.SearchText);
            SearchAssistant.AddGroup(this, _communicationWithMonitoringStationGroup, group, message.SearchText);
            message.SearchElementsGroups.Add(group);
        }

        /// <summary>
        /// True only when text differs from both the installer and the service code. string.Compare
        /// is case-sensitive here, and two null values compare equal, so a null code matches a null
        /// installer or service code.
        /// </summary>
        private bool IsUniqueCode(string text)
        {
            return string.Compare(text, _intallerCode.Value) != 0 && string.Compare(text, _serviceCode.Value) != 0;
        }

        private void Validate(ValidateMessage message)
        {
            var header = Resource.TransmitterSettings + " -> " + Resource.AccessAndAuthorization;

            ValidatorAssistant.AddIfWrong(message, _serviceCode, header, this);
            ValidatorAssistant.AddIfWrong(message, _intallerCode, header, this);

            // Support is assigned in Initialize, so validation expects a configuration to have
            // been loaded first.
            if(Support.FirmwareCode)
                ValidatorAssistant.AddIfWrong(message, _firmwareCode, header, this);


            if (Support.MonitorCode)
                ValidatorAssistant.AddIfWrong(message, _monitorCode, header, this);


            ValidatorAssistant.AddIfWrong(message, _simCard1Pin, header, this);

            // The CID is checked only when SIA DC-09 is the selected protocol, since it is hidden
            // otherwise.
            if(Support.SiaIpDc09 && _context.TransmitterObservableDevice.ProtocolType == MonitoringStationProtocolType.SiaIpDc09)
                ValidatorAssistant.AddIfWrong(message, _cidAccountNumber, Resource.TransmitterSettings + " -> " + Resource.CommunicationWithAMonitoringStation, this);

        }

        /// <summary>
        /// Builds the row tree once. Rows nested under a checkbox belong to that option. Rows the
        /// device does not support are removed here, and Initialize removes more per configuration.
        /// </summary>
        private void InitializeGroups()
        {
            _isTestInactiveSimCard.Items = new List<ListItemModel> { _testInactiveSimCardEveryPeriod };
            _isDualSim.Items = new List<ListItemModel> { _simCard2Pin, _isTestInactiveSimCard };

            _useMonitorCode.Items = new List<ListItemModel> { _monitorCode };
            _useFirmwareCode.Items = new List<ListItemModel> { _firmwareCode };
            AccessAndAuthorizationGroup.Items = new List<ListItemModel>
            {
                _serviceCode,
                _intallerCode,
                _userCode,
                _useFirmwareCode,
                _useMonitorCode,
                _simCard1Pin,
                _isDualSim
            };
            LocksGroup.Items = new List<ListItemModel>
            {
                _isDefaultsRestoralLock,
                _isCommunicationParametersLock,
                _embeddedWWWServer,
                _temporarilyBlockAccess
            };
            // The temporary-block row is kept only on devices that support it. Initialize and
            // UpdateContext check the same flag before touching it.
            if (!_context.CurrentContext.Properties.Support.TemporarilyBlockAccessAfterFailures)
            {
                LocksGroup.Items.Remove(_temporarilyBlockAccess);
            }
            // The WWW server lock is dropped only when the device has locks but no embedded
            // server.
            if (_context.CurrentContext.Properties.Support.Locks && !_context.CurrentContext.Properties.Support.ServerWWW)
            {
                LocksGroup.Items.Remove(_embeddedWWWServer);
            }
            _smartConnectEnabled.Items = new List<ListItemModel> { _smartConnectModel };
            SmartConnectGroup.Items = new List<ListItemModel> { _smartConnectEnabled };
            _isGsmWatchdog.Items = new List<ListItemModel>
            {
                _gsmReactAfterInactivityTime,
                _gsmResetDevice
            };
            _isSleepWhenBatteryVoltageLessThan.Items = new List<ListItemModel>
            {
                _sleepWhenBatteryVoltageLessThan
            };
            CommunicationStabilityGroup.Items = new List<ListItemModel>
            {
                _reportPowerFailureLongerThan,
                _isSleepWhenBatteryVoltageLessThan,
                _sleepWhenLowDcVoltage,
                _isGsmWatchdog,
                _enableNonVolatileEvents
            };
            // The power-failure row stays if either AC or DC power-failure reporting is supported.
            // The DC variant only changes its label.
            if (!_context.CurrentContext.Properties.Support.AC
                &&
                !_context.CurrentContext.Properties.Support.ReportDcPowerFailureLongerThan)
            {
                CommunicationStabilityGroup.Items.Remove(_reportPowerFailureLongerThan);
            }
            if (_context.CurrentContext.Properties.Support.ReportDcPowerFailureLongerThan)
            {
                _reportPowerFailureLongerThan.Text = Resource.ReportDcPowerFailureLongerThan;
            }
            if (!_context.CurrentContext.Properties.Support.NonVolatileEvents)
            {
                CommunicationStabilityGroup.Items.Remove(_enableNonVolatileEvents);
            }
            if (!_context.CurrentContext.Properties.Support.SleepWhenBatteryVoltageLessThan)
            {
                CommunicationStabilityGroup.Items.Remove(_isSleepWhenBatteryVoltageLessThan);
            }
            if (!_context.CurrentContext.Properties.Support.SleepWhenLowDcVoltage)
            {
                CommunicationStabilityGroup.Items.Remove(_sleepWhenLowDcVoltage);
            }
            if (_context.CurrentContext.Properties.Support.NoGsm)
            {
                CommunicationStabilityGroup.Items.Remove(_isGsmWatchdog);
            }
            CommunicationWithMonitoringStationGroup.Items = new List<ListItemModel> { _protocolType };
            // The CID and encryption key sit under the protocol. The protocol change action shows
            // them only for SIA DC-09.
            _protocolType.Items = new List<ListItemModel> { _cidAccountNumber, _siaDcEncryptionKey };
        }

        private void AddActions()
        {
            if(_context.CurrentContext.Properties.Support.Locks)
            {
                _isDefaultsRestoralLock.ChangeStateAction += () =>
                    SummaryHelper.IsDefaultsRestoralLocked = _isDefaultsRestoralLock.Checked;
                _isCommunicationParametersLock.ChangeStateAction = () =>
                    SummaryHelper.IsCommunicationParametersLocked = _isCommunicationParametersLock.Checked;
                _embeddedWWWServer.ChangeStateAction = () =>
                    SummaryHelper.IsEmbeddedWWWServerLocked = _embeddedWWWServer.Checked;
            }
            // The dual-SIM choice is mirrored into the shared observable device as it changes, not
            // only when saved.
            _isDualSim.ChangeStateAction = () =>
                _context.ObservableDevice.IsDualSim = _isDualSim.Checked;
            // Each of these checkboxes feeds the long-code condition, so toggling one rebuilds the
            // code rules.
            _temporarilyBlockAccess.ChangeStateAction += UpdateValidationRules;
            _isDefaultsRestoralLock.ChangeStateAction += UpdateValidationRules;
            _useMonitorCode.ChangeStateAction += UpdateValidationRules;
            _useFirmwareCode.ChangeStateAction += UpdateValidationRules;
            _protocolType.ChangeStateAction = () =>
            {
                // A null or non-protocol selection is ignored and changes nothing.
                if (!(_protocolType.SelectedItem is MonitoringStationProtocolType selectedProtocolType)) return;
                _reportingFormatModel.IsVisible = selectedProtocolType == MonitoringStationProtocolType.SiaIpDc09;
                _siaDcEncryptionKey.IsVisible = selectedProtocolType == MonitoringStationProtocolType.SiaIpDc09;
                _cidAccountNumber.IsVisible = selectedProtocolType == MonitoringStationProtocolType.SiaIpDc09;
                // Validate and UpdateContext read the protocol from this observable device, not
                // from the combo box, so it must be set before the message is published.
                _context.TransmitterObservableDevice.ProtocolType = selectedProtocolType;
                // Only a change made by the user resets the stored TCP key to the new protocol's
                // default. During loading, the key already in the config is kept.
                if (!_initializing)
                {
                    string key = selectedProtocolType == MonitoringStationProtocolType.SiaIpDc09
                        ? DefaultSiaDc09Key
                        : DefaultOsmKey;
                    _memoryMapService.SetParam<TransmitterTcpEncryptionKey>(_context.CurrentContext.Config, key);
                }
                // Published after the device protocol is set, so subscribers read the new value.
                _messenger.Publish(new ProtocolChangedMessage(this, selectedProtocolType));
            };
            // Selecting None clears the custom key. Selecting Custom opens the key dialog. A null
            // result keeps the previous key, and if there was none the selection falls back to
            // None, so Custom is never left showing with an empty key.
            _siaDcEncryptionKey.ChangeStateAction = async () =>
            {
                if (_initializing) return;
                // string.Format renders a null selection as an empty string, so a null selection
                // is handled like None.
                if (string.Format("{0}", _siaDcEncryptionKey.SelectedItem) != Resource.Custom)
                {
                    EncryptionKeyValueSiaDc09 = string.Empty;
                    return;
                }
                string encryptionKey = await GetEncryptionKey();
                EncryptionKeyValueSiaDc09 = encryptionKey ?? EncryptionKeyValueSiaDc09;
                if (encryptionKey == null && string.IsNullOrEmpty(EncryptionKeyValueSiaDc09))
                {
                    _siaDcEncryptionKey.SelectedItem = Resource.None;
                }
            };
        }

        #endregion

        #region Methods

        public override void ViewAppearing()
        {
            // The code and PIN fields start masked each time the screen appears.
            _simCard1Pin.DisplayValue = _simCard2Pin.DisplayValue = _intallerCode.DisplayValue = _serviceCode.DisplayValue = _userCode.DisplayValue = false;
        }

        #endregion

        #region Privates
        /// <summary>
        /// Loads the screen from the current configuration. Support must be assigned first because
        /// most steps below branch on it, and _initializing must stay set until the end.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            _initializing = true;
            var config = _context.CurrentContext.Config;
            Support = _context.CurrentContext.Properties.Support;
            IsInstallerMode = _context.CurrentContext.AuthorizationType == AuthorizationType.Installer;
            // The groups start expanded only in installer mode.
            IsExpanded = IsInstallerMode;
            UpdateValidationRules();
            if(IsInstallerMode)
            {
                // In installer mode only the user code is shown in this group. The Remove calls
                // below for items no longer in the list leave it unchanged.
                AccessAndAuthorizationGroup.Items.Clear();
                AccessAndAuthorizationGroup.Items.Add(_userCode);
            }
            // The service and installer codes are loaded even when hidden in installer mode,
            // because UpdateContext writes them back.
            _serviceCode.Value = _memoryMapService.GetParam<TransmitterServiceCode>(config).Value;
            _intallerCode.Value = _memoryMapService.GetParam<TransmitterInstallerCode>(config).Value;
            if (Support.NoGsm)
            {
                AccessAndAuthorizationGroup.Items.Remove(_simCard1Pin);
            }
            else
            {
                _simCard1Pin.Value = _memoryMapService.GetParam<TransmitterPin1Code>(config).Value;
            }
            if (IsInstallerMode)
            {
                // The watchdog row is hidden in installer mode, but its controls are still filled
                // from the config below, so UpdateContext writes back the values read from the
                // device.
                CommunicationStabilityGroup.Items.Remove(_isGsmWatchdog);
            }

            var globalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);
            // The checkbox is a lock, so checked means the embedded HTTP server is off.
            // UpdateContext inverts it the same way when writing.
            _embeddedWWWServer.Checked = !globalOptions.IsEmbeddedHttpServer;
            if (Support.NonVolatileEvents)
            {
                _enableNonVolatileEvents.Checked = globalOptions.EnableNonVolatileEvents;
            }
            // The summary flags are cleared before loading, so lock states from a previously
            // loaded configuration do not carry over.
            SummaryHelper.IsEmbeddedWWWServerLocked = false;
            SummaryHelper.IsDefaultsRestoralLocked = false;
            SummaryHelper.IsCommunicationParametersLocked = false;

            if (Support.Locks)
            {
                var defaultsRestoralLock = _memoryMapService.GetParam<TransmitterDefaultsRestoralLock>(config);
                // Any nonzero value means locked. UpdateContext writes 1 or 0.
                _isDefaultsRestoralLock.Checked = defaultsRestoralLock.Value != 0;
                var commsParamsLock = _memoryMapService.GetParam<TransmitterCommunicationParametersLock>(config);
                _isCommunicationParametersLock.Checked = commsParamsLock.Value != 0;
            }
            if (Support.DualSim)
            {
                _isDualSim.Checked = globalOptions.IsDualSim;
                _simCard2Pin.Value = _memoryMapService.GetParam<TransmitterSim2CardPin>(config).Value;
                var time = _memoryMapService.GetParam<TransmitterTimeOfTestInactiveSimCard>(config);
                // The stored value is in 10 ms units and is truncated to whole hours. For example,
                // 1,080,000 units is 10,800 s, which is 3 h. Zero means the test is off: the
                // slider shows the default period and the checkbox is cleared.
                long hours = (long)time.Value.TenMilisecondsToHours();
                _testInactiveSimCardEveryPeriod.Value = 
                    hours == 0 
                    ? (long)TransmitterTimeOfTestInactiveSimCard.Default.TenMilisecondsToHours() 
                    : hours;
                // The checkbox follows the stored value, not the slider, which shows the default
                // when the period is zero.
                _isTestInactiveSimCard.Checked = hours > 0;
            }
            else
            {
                AccessAndAuthorizationGroup.Items.Remove(_isDualSim);
            }
            if (Support.MonitorCode)
            {
                var monitorCodeSettings = _memoryMapService.GetParam<TransmitterMonitoringCodeSettings>(config);
                _useMonitorCode.Checked = monitorCodeSettings.IsMonitoringDataEncrypted;
                _monitorCode.Value = _memoryMapService.GetParam<TransmitterMonitoringCode>(config).Value;
            }
            else
            {
                AccessAndAuthorizationGroup.Items.Remove(_useMonitorCode);
            }
            if (Support.FirmwareCode)
            {
                var firmwareCodeSettings = _memoryMapService.GetParam<TransmitterFirmwareCodeSettings>(config);
                _useFirmwareCode.Checked = firmwareCodeSettings.IsFirmwarePasswordRequired;
                _firmwareCode.Value = _memoryMapService.GetParam<TransmitterFirmwareCode>(config).Value;
            }
            else
            {
                AccessAndAuthorizationGroup.Items.Remove(_useFirmwareCode);
            }
            if (Support.UserCode)
            {
                _userCode.Value = _memoryMapService.GetParam<TransmitterUserCode>(config).Value;
            }
            else
            {
                AccessAndAuthorizationGroup.Items.Remove(_userCode);
                RaisePropertyChanged(() => ShouldDisplayAccess);
            }
            // The power-failure delay is stored in 10 ms units and shown in seconds. For example,
            // 6,000 units is 60 s. UpdateContext converts the selected value back the other way.
            var powerFailureDelay = _memoryMapService.GetParam<TransmitterDetectionPowerFailureAfterTime>(config).Value.TenMilisecondsToSeconds();
            _reportPowerFailureLongerThan.LoadValueFrom(powerFailureDelay);
            if (!Support.NoGsm)
            {
                var gsmWatchdogSettings = _memoryMapService.GetParam<TransmitterWatchdogSettingsParam>(config, WatchdogType.Gsm);
                WatchdogAssistant.SetWatchdogControls(_isGsmWatchdog, _gsmReactAfterInactivityTime, _gsmResetDevice, gsmWatchdogSettings);
            }
            if (Support.SleepWhenBatteryVoltageLessThan)
            {
                var milivoltage = _memoryMapService.GetParam<TransmitterSleepWhenBatteryVoltageLessThan>(config).Value;
                _isSleepWhenBatteryVoltageLessThan.Checked = milivoltage > 0;
                // The value is stored in millivolts. For example, 11,500 shows as 11.5 V. Zero
                // means sleep is disabled, and the slider is then parked at its maximum.
                _sleepWhenBatteryVoltageLessThan.Value = milivoltage > 0 ? (double)milivoltage / 1000 : _sleepWhenBatteryVoltageLessThan.Max;
            }
            if (Support.SleepWhenLowDcVoltage)
            {
                var milivoltage = _memoryMapService.GetParam<TransmitterSleepWhenLowDcVoltage>(config).Value;
                // This has no enable checkbox, so a stored zero shows the 13 V maximum, and
                // UpdateContext then writes 13,000 back.
                _sleepWhenLowDcVoltage.Value = milivoltage > 0 ? (double)milivoltage / 1000 : _sleepWhenLowDcVoltage.Max;
            }
            if (Support.TemporarilyBlockAccessAfterFailures)
            {
                // Any nonzero attempt count counts as enabled. UpdateContext writes 3, matching
                // the label, or 0.
                _temporarilyBlockAccess.Checked = _memoryMapService.GetParam<TransmitterBadCodeAttempts>(config).Value > 0;
            }
            if (Support.SmartConnect)
            {
                _smartConnectEnabled.Checked = _memoryMapService.GetParam<TransmitterSmartConnectConfiguration>(config).IsEnabled;
                int smartConnectModel = _memoryMapService.GetParam<TransmitterSmartConnectCentralPanelModel>(config).Value;
                // A model code outside the enum is replaced with the enum value 0, so the combo
                // box never holds an unknown number.
                _smartConnectModel.SelectedItem = Enum.IsDefined(typeof(SmartConnectDeviceType), smartConnectModel) ? (SmartConnectDeviceType)smartConnectModel : 0;
            }
            if (Support.SiaIpDc09)
            {
                var selectedProtocolType =
                    (MonitoringStationProtocolType)_memoryMapService.GetParam<TransmitterMonitoringStationProtocolType>(config).Value;
                // A stored protocol code that is not in the list, such as SIA DC-09 after it was
                // removed for an unsupported device, falls back to OSM. SingleOrDefault returns
                // null on no match, which lets ?? apply.
                _protocolType.SelectedItem = _protocolType.ComboBoxItems.SingleOrDefault(e => (MonitoringStationProtocolType)e == selectedProtocolType) ?? MonitoringStationProtocolType.ValnotecOsm;
                // This reads the protocol back from the observable device, which the protocol
                // change action updates. So the key and CID are loaded only when SIA DC-09 ended
                // up selected.
                if (_context.TransmitterObservableDevice.ProtocolType == MonitoringStationProtocolType.SiaIpDc09)
                {
                    string encryptionKey =
                        _memoryMapService.GetParam<TransmitterTcpEncryptionKey>(config).Value;
                    // A stored key equal to the SIA default means no encryption and shows None.
                    // Any other value is kept as the custom key and shows Custom.
                    EncryptionKeyValueSiaDc09 = encryptionKey == DefaultSiaDc09Key ? string.Empty : encryptionKey;
                    _siaDcEncryptionKey.SelectedItem = encryptionKey == DefaultSiaDc09Key ? Resource.None : Resource.Custom;
                    _cidAccountNumber.Value = _memoryMapService.GetParam<CidAccountNumberParam>(config).Value;
                }
            }
            else
            {
                // Without SIA DC-09 support, OSM is the only choice.
                _protocolType.ComboBoxItems.Remove(MonitoringStationProtocolType.SiaIpDc09);
            }
            _initializing = false;
        }
        /// <summary>
        /// Opens the key dialog with the current custom key prefilled. The caller treats a null
        /// result as no new key.
        /// </summary>
        protected async Task<string> GetEncryptionKey()
        {
            var addSiaKeyInput = new AddEncryptionKeyDialogViewModel.AddEncryptionKeyDialogInputModel
            {
                HexMaxSize = _siaEncryptionKeyMaxLength,
                Utf8MaxSize = _siaEncryptionKeyMaxLength / 2,
                IsHexCheckedVisible = true,
                EncryptionKey = EncryptionKeyValueSiaDc09
            };

            var vm = Mvx.IoCProvider.IoCConstruct<AddEncryptionKeyDialogViewModel>();
            vm.Title = Resource.EncryptionKey;
            return await _navigationService.Navigate<AddEncryptionKeyDialogViewModel.AddEncryptionKeyDialogInputModel, string>(vm, addSiaKeyInput);
        }
        /// <summary>
        /// Codes must be long only on Grade 3 devices where the firmware code, monitor code,
        /// defaults-restoral lock and temporary block are all on. A device without the
        /// temporary-block feature counts that condition as met. The rules are rebuilt only when
        /// this method runs, because the lambdas capture secondValidation as it is now.
        /// </summary>
        private void UpdateValidationRules()
        {
            bool temporarilyBlockIsChecked = !_context.CurrentContext.Properties.Support.TemporarilyBlockAccessAfterFailures || _temporarilyBlockAccess.Checked;
            bool shouldUseBigString = Support.Grade3 &&
                                      _useFirmwareCode.Checked &&
                                      _useMonitorCode.Checked &&
                                      _isDefaultsRestoralLock.Checked &&
                                      temporarilyBlockIsChecked;
            Func<string, bool> secondValidation = shouldUseBigString
                ? new Func<string, bool>(Functions.IsLongCodeText)
                : Functions.IsCodeText;
            _serviceCode.ValueRegexAction = secondValidation;
            _serviceCode.WrongCodeInfo = shouldUseBigString ? Resource.WrongCodeLongInfo : Resource.WrongCodeInfo;

            _intallerCode.ValueRegexAction = secondValidation;
            _intallerCode.WrongCodeInfo = shouldUseBigString ? Resource.WrongCodeLongInfo : Resource.WrongCodeInfo;

            // The monitor and firmware codes must also differ from both the installer and service
            // codes, as well as pass the length rule.
            _monitorCode.ValueRegexAction = (text) => secondValidation(text) && IsUniqueCode(text);
            _monitorCode.WrongCodeInfo = shouldUseBigString ? Resource.WrongCodeLongInfo : Resource.WrongCodeInfo;

            _firmwareCode.ValueRegexAction = (text) => secondValidation(text) && IsUniqueCode(text); ;
            _firmwareCode.WrongCodeInfo = shouldUseBigString ? Resource.WrongCodeLongInfo : Resource.WrongCodeInfo;
        }
        /// <summary>
        /// Writes the screen back into device.Config. With validates false, every field is written
        /// even if its check fails. With validates true, a failing code, PIN or CID field is
        /// skipped and keeps its stored value, while checkboxes and sliders are always written.
        /// Settings params are read, changed and written back, so bits this screen does not show
        /// keep their values.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            var config = device.Config;
            if (!validates || ValidatorAssistant.FieldValidates(_serviceCode))
            {
                _memoryMapService.SetParam<TransmitterServiceCode>(config, _serviceCode.Value);
            }

            if (!validates || ValidatorAssistant.FieldValidates(_intallerCode))
            {
                _memoryMapService.SetParam<TransmitterInstallerCode>(config, _intallerCode.Value);
            }
            if (!Support.NoGsm)
            {
                if (!validates || ValidatorAssistant.FieldValidates(_simCard1Pin))
                {
                    _memoryMapService.SetParam<TransmitterPin1Code>(config, _simCard1Pin.Value);
                }
            }
            if (Support.DualSim)
            {
                var globalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);
                globalOptions.IsDualSim = _isDualSim.Checked;
                // Written now so the later re-reads of global options include IsDualSim.
                _memoryMapService.SetParam(config, globalOptions);
                if (!validates || ValidatorAssistant.FieldValidates(_simCard2Pin))
                {
                    _memoryMapService.SetParam<TransmitterSim2CardPin>(config, _simCard2Pin.Value);
                }
                // The period is stored in 10 ms units. For example, 3 h becomes 1,080,000.
                _memoryMapService.SetParam<TransmitterTimeOfTestInactiveSimCard>(config, _isTestInactiveSimCard.Checked ? (uint)_testInactiveSimCardEveryPeriod.Value.HoursToTenMiliseconds() : 0u);
            }
            if (Support.MonitorCode)
            {
                var monitorCodeSettings = _memoryMapService.GetParam<TransmitterMonitoringCodeSettings>(config);
                monitorCodeSettings.IsMonitoringDataEncrypted = _useMonitorCode.Checked;
                _memoryMapService.SetParam(config, monitorCodeSettings);
                if (!validates || ValidatorAssistant.FieldValidates(_monitorCode))
                {
                    _memoryMapService.SetParam<TransmitterMonitoringCode>(config, _monitorCode.Value);
                }
            }
            if (Support.FirmwareCode)
            {
                var firmwareCodeSettings = _memoryMapService.GetParam<TransmitterFirmwareCodeSettings>(config);
                firmwareCodeSettings.IsFirmwarePasswordRequired = _useFirmwareCode.Checked;
                _memoryMapService.SetParam(config, firmwareCodeSettings);
                if (!validates || ValidatorAssistant.FieldValidates(_firmwareCode))
                {
                    _memoryMapService.SetParam<TransmitterFirmwareCode>(config, _firmwareCode.Value);
                }
            }
            if (Support.UserCode)
            {
                if (!validates || ValidatorAssistant.FieldValidates(_userCode))
                {
                    _memoryMapService.SetParam<TransmitterUserCode>(config, _userCode.Value);
                }
            }
            if (Support.Locks)
            {
                _memoryMapService.SetParam<TransmitterDefaultsRestoralLock>(config, _isDefaultsRestoralLock.Checked ? 1 : 0);
                _memoryMapService.SetParam<TransmitterCommunicationParametersLock>(config, _isCommunicationParametersLock.Checked ? 1 : 0);
                var globalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);
                globalOptions.IsEmbeddedHttpServer = !_embeddedWWWServer.Checked;
                _memoryMapService.SetParam(config, globalOptions);
            }
            if (Support.SmartConnect)
            {
                var smartConnectConfiguration = _memoryMapService.GetParam<TransmitterSmartConnectConfiguration>(config);
                smartConnectConfiguration.IsEnabled = _smartConnectEnabled.Checked;
                _memoryMapService.SetParam(config, smartConnectConfiguration);
                // SelectedItem holds a boxed SmartConnectDeviceType, which unboxes to its
                // underlying int before narrowing to ushort.
                _memoryMapService.SetParam<TransmitterSmartConnectCentralPanelModel>(config, (ushort)(int)_smartConnectModel.SelectedItem);
            }
            // Global options are read again here instead of reusing the copy from the dual-SIM or
            // locks blocks, so IsDualSim and IsEmbeddedHttpServer written above are not
            // overwritten. It is written back even when non-volatile events are unsupported, which
            // just stores what was read.
            var generalGlobalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);
            if (_context.CurrentContext.Properties.Support.NonVolatileEvents)
            {
                generalGlobalOptions.EnableNonVolatileEvents = _enableNonVolatileEvents.Checked;
            }
            _memoryMapService.SetParam(config, generalGlobalOptions);

            // The selected value is in seconds, as the SecondsToTenMiliseconds conversion shows.
            // For example, 90 s is written as 9,000.
            var milliseconds = _reportPowerFailureLongerThan.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<TransmitterDetectionPowerFailureAfterTime>(config, (uint)milliseconds.SecondsToTenMiliseconds());

            if (!Support.NoGsm)
            {
                var gsmWatchdogOptions = _memoryMapService.GetParam<TransmitterWatchdogOptionsParam>(config, 0);
                var gsmWatchdogSettings = WatchdogAssistant.SetWatchdogParams<TransmitterWatchdogSettingsParam, TransmitterWatchdogTimeoutParam, TransmitterWatchdogOptionsParam>(WatchdogType.Gsm, gsmWatchdogOptions, _isGsmWatchdog, _gsmReactAfterInactivityTime, _gsmResetDevice);
                _memoryMapService.SetParam(config, gsmWatchdogSettings);
            }
            if (Support.SleepWhenBatteryVoltageLessThan)
            {
                // Volts are converted to millivolts, for example 11.5 V to 11,500. The cast drops
                // any fraction of a millivolt. An unchecked box stores 0.
                long volt = _isSleepWhenBatteryVoltageLessThan.Checked
                    ? (long)(_sleepWhenBatteryVoltageLessThan.Value * 1000)
                    : 0;
                _memoryMapService.SetParam<TransmitterSleepWhenBatteryVoltageLessThan>(config, volt);
            }
            if (Support.SleepWhenLowDcVoltage)
            {
                long volt = (long)(_sleepWhenLowDcVoltage.Value * 1000);
                _memoryMapService.SetParam<TransmitterSleepWhenLowDcVoltage>(config, volt);
            }
            if (_context.CurrentContext.Properties.Support.TemporarilyBlockAccessAfterFailures)
            {
                // Three failed attempts match the label. Zero disables the block.
                byte attempts = _temporarilyBlockAccess.Checked ? (byte)3 : (byte)0;
                _memoryMapService.SetParam<TransmitterBadCodeAttempts>(config, attempts);
            }
            if (_context.CurrentContext.Properties.Support.SiaIpDc09)
            {
                var monitoringStationProtocolParam = _memoryMapService.GetParam<TransmitterMonitoringStationProtocolType>(device.Config);
                monitoringStationProtocolParam.ProtocolType = (MonitoringStationProtocolType)_protocolType.SelectedItemObservable;
                _memoryMapService.SetParam(device.Config, monitoringStationProtocolParam);
                string encryptionKey = string.Empty;
                if (_context.TransmitterObservableDevice.ProtocolType == MonitoringStationProtocolType.SiaIpDc09)
                {
                    // When SIA DC-09 is selected with no custom key, or only whitespace, the SIA
                    // default is stored. OSM always gets its fixed default key. Any other protocol
                    // value stores an empty string.
                    encryptionKey = string.IsNullOrWhiteSpace(EncryptionKeyValueSiaDc09) ? DefaultSiaDc09Key : EncryptionKeyValueSiaDc09;
                }
                else if (_context.TransmitterObservableDevice.ProtocolType == MonitoringStationProtocolType.ValnotecOsm)
                {
                    encryptionKey = DefaultOsmKey;
                }
                _memoryMapService.SetParam<TransmitterTcpEncryptionKey>(device.Config, encryptionKey);
                // The CID is written only if it passes validation, unless validation is off.
                if (!validates || ValidatorAssistant.FieldValidates(_cidAccountNumber))
                {
                    _memoryMapService.SetParam<CidAccountNumberParam>(device.Config, _cidAccountNumber.Value);
                }
            }
        }
        #endregion
    }
}
