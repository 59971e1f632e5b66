/*
 * Presents the control panel's general settings as nested list item models and moves their values
 * between those models and the panel configuration held by the memory map service. The constructor
 * builds the item tree, attaches change handlers and subscribes to messenger messages. A
 * NewConfigurationMessage triggers Initialize, which reads the parameters, fills the items and
 * removes the ones the device's supported properties rule out. ViewAppearing refreshes the network
 * and APN fields from the same configuration each time the view shows. UpdateContext writes the
 * items back and skips fields that fail validation unless told not to validate; ValidateMessage
 * and SearchMessage let other pages collect errors and search hits from here.
 */
namespace VALNOTEC.Config.Two.Core.ViewModels
{
    using Application.Core.DataContext;
    using Application.Core.Domain.Connection;
    using Application.Core.Domain.Device;
    using Application.Core.Domain.MemoryMap;
    using Application.Core.Domain.MemoryMap.Parameters.CPX;
    using Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams;
    using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
    using Application.Core.Domain.Monitoring;
    using Application.Core.Factories;
    using Application.Core.Domain.Users;
    using Application.Core.Domain.WirelessDevices.Keypads.Models;
    using Application.Core.Domain.WirelessDevices.RemoteControllers.Models;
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
    using VALNOTEC.Config.Two.Core.Utils;
    using MvvmCross;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Implements IContextUpdater through UpdateContext. Access code length and dual SIM choices
    /// are also pushed into the shared observable device, so anything reading that device sees
    /// edits made here before they are saved.
    /// </summary>
    public class ControlPanelSettingsViewModel : BaseViewModel, IContextUpdater
    {
        #region Fields
        /// <summary>
        /// Top-level groups shown by the view. InitializeGroups fills the Items of each group, and
        /// Initialize then trims those lists according to device support.
        /// </summary>
        private GroupListItemModel _accessAndAuthorizationGroup = new GroupListItemModel { Text = Resource.AccessAndAuthorization };
        private GroupListItemModel _locksGroup = new GroupListItemModel { Text = Resource.Locks };
        /// <summary>
        /// Has no text at first; Initialize sets keypad-only or keypad-and-remote-controller
        /// wording from device support.
        /// </summary>
        private GroupListItemModel _keypadGroup = new GroupListItemModel();
        private GroupListItemModel _lossOfWirelessDevicesGroup = new GroupListItemModel { Text = Resource.LossOfWirelessDevices };
        private GroupListItemModel _communicationStabilityGroup = new GroupListItemModel { Text = Resource.PowerSupplyAndCommunicationStability };
        private GroupListItemModel _outputChirpOptions = new GroupListItemModel { Text = Resource.WiredOutputsChirp };

        /// <summary>
        /// True when the current context was authorised as installer. It hides the locks group, the
        /// photo server group, the communication parameters lock and the loss-of-wireless group.
        /// </summary>
        private bool _isInstallerMode;
        private bool _lossOfWirelessGroupVisible;

        /// <summary>
        /// SIM PIN fields are created in the constructor because they take the messenger. Both
        /// allow up to 8 characters and can be peeked.
        /// </summary>
        private readonly PasswordTextListItemModel _simCard1Pin;
        private readonly PasswordTextListItemModel _simCard2Pin;

        /// <summary>
        /// Backup SIM switch. Its children are the second PIN and the inactive-SIM test, and
        /// toggling it updates the shared device and the SIM2 photo server header.
        /// </summary>
        private readonly CheckableListItemModel _isDualSim = new CheckableListItemModel { Text = Resource.UseBackupSimCard };

        private readonly CheckableListItemModel _isTestInactiveSimCard = new CheckableListItemModel { Text = Resource.TestInactiveSimCard };

        /// <summary>
        /// Test interval in hours, from 1 to 24. It is converted with
        /// Converters.HoursToTenMiliseconds on save and with TenMilisecondsToHours on load; a
        /// stored zero leaves the test unchecked.
        /// </summary>
        private readonly SliderListItemModel _testInactiveSimCardEveryPeriod = new SliderListItemModel { Text = Resource.EveryPeriod, Min = 1, Max = 24, Sufix = Resource.UnitHoursSufix, LargeChange = 3 };

        private readonly CheckableListItemModel _isUsersRemoteManagementEnable = new CheckableListItemModel { Text = Resource.UsersRemoteManagementEnable };

        /// <summary>
        /// Detection time offered in fixed steps from 20 minutes to 48 hours. It is read and
        /// written in hours, the custom value type of this combo box.
        /// </summary>
        private readonly ComboBoxTimeItemModel _lossOfWirelessDevicesTimeToDetect = new ComboBoxTimeItemModel
        {
            Text = Resource.TimeToDetect,
            ComboBoxItems = new List<Object>
            {
                TimeElement.Min20,
                TimeElement.Min25,
                TimeElement.Min30,
                TimeElement.Min45,
                TimeElement.Hour1,
                TimeElement.Hour2,
                TimeElement.Hour4,
                TimeElement.Hour6,
                TimeElement.Hour8,
                TimeElement.Hour12,
                TimeElement.Hour24,
                TimeElement.Hour48
            },
            CustomValueType = TimeValue.TimeType.Hours
        };

        /// <summary>
        /// Checked on load when the stored repeat interval is non-zero. It holds the repeat slider
        /// as its child.
        /// </summary>
        private readonly CheckableListItemModel _isCyclicallySendingNotifications = new CheckableListItemModel { Text = Resource.RepeatNotification };

        /// <summary>
        /// Repeat interval from 2 to 24 hours. A stored zero is shown as the parameter's default
        /// interval instead.
        /// </summary>
        private readonly SliderListItemModel _lossOfWirelessDevicesRepeatEvery = new SliderListItemModel { Text = Resource.RepeatEvery, Min = 2, Max = 24, Sufix = Resource.UnitHoursSufix, LargeChange = 3 };

        /// <summary>
        /// Chirp signal length, picked from the shared signal time elements or entered as a custom
        /// value between 40 and 100000 ms. It is handled in milliseconds and converted with the
        /// ten-millisecond helpers on load and save.
        /// </summary>
        private readonly ComboBoxTimeItemModel _signalDuration = new ComboBoxTimeItemModel
        {
            Text = Resource.SignalDuration,
            ComboBoxItems = TimeElementFactory.SignalTimeElements.Cast<object>().ToList(),
            CustomValueType = TimeValue.TimeType.Miliseconds,
            CustomValueSelector = new NumericListItemModel { Text = Resource.SignalDuration, Min = 40, Max = 100000, Sufix = Resource.UnitMilisecondSufix }
        };

        /// <summary>
        /// Pause between chirp signals. It uses the same choices, custom range and conversions as
        /// the signal duration.
        /// </summary>
        private readonly ComboBoxTimeItemModel _delayBetweenSignals = new ComboBoxTimeItemModel
        {
            Text = Resource.DelayBetweenSignals,
            ComboBoxItems = TimeElementFactory.SignalTimeElements.Cast<object>().ToList(),
            CustomValueType = TimeValue.TimeType.Miliseconds,
            CustomValueSelector = new NumericListItemModel { Text = Resource.DelayBetweenSignals, Min = 40, Max = 100000, Sufix = Resource.UnitMilisecondSufix }
        };

        /// <summary>
        /// GSM watchdog switch. WatchdogAssistant maps it, together with its reaction time and
        /// reset children, to and from one GSM watchdog parameter.
        /// </summary>
        private readonly CheckableListItemModel _isGsmWatchdog = new CheckableListItemModel { Text = Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG };

        /// <summary>
        /// Inactivity time chosen from the shared watchdog elements, with days as the custom value
        /// type.
        /// </summary>
        private readonly ComboBoxTimeItemModel _gsmReactAfterInactivityTime = new ComboBoxTimeItemModel
        {
            Text = Resource.AfterTime,
            ComboBoxItems = TimeElementFactory.WatchdogElements.Cast<object>().ToList(),
            CustomValueType = TimeValue.TimeType.Days
        };

        private readonly CheckableListItemModel _gsmResetDevice = new CheckableListItemModel { Text = Resource.DeviceReset };

        /// <summary>
        /// Power failure report threshold, from 1 second to 30 days. It is handled in seconds and
        /// converted with the ten-millisecond helpers.
        /// </summary>
        private readonly ComboBoxTimeItemModel _reportPowerFailureLongerThan = new ComboBoxTimeItemModel
        {
            Text = Resource.ReportPowerFailureLongerThan,
            ComboBoxItems = new List<Object>
            {
                TimeElement.Sec1,
                TimeElement.Sec5,
                TimeElement.Sec10,
                TimeElement.Sec30,

                TimeElement.Min1,
                TimeElement.Min10,
                TimeElement.Min15,
                TimeElement.Min20,
                TimeElement.Min25,

                TimeElement.Hour1,
                TimeElement.Hour6,
                TimeElement.Hour12,
                TimeElement.Hour72,

                TimeElement.Day4,
                TimeElement.Day5,
                TimeElement.Day6,
                TimeElement.Day7,
                TimeElement.Day14,
                TimeElement.Day30
            },
            CustomValueType = TimeValue.TimeType.Seconds
        };

        /// <summary>
        /// Service and installer codes take up to 7 characters and are checked with
        /// Functions.IsCodeText. Both are created in the constructor.
        /// </summary>
        private readonly PasswordTextListItemModel _serviceCode;
        private readonly PasswordTextListItemModel _intallerCode;

        /// <summary>
        /// Lock switches copy their state into SummaryHelper through the handlers set in
        /// AddActions.
        /// </summary>
        private readonly CheckableListItemModel _isPremisesLock = new CheckableListItemModel { Text = Resource.PremisesArming };
        private readonly CheckableListItemModel _isDefaultsRestoralLock = new CheckableListItemModel { Text = Resource.DefaultsRestoral };
        private readonly CheckableListItemModel _isCommunicationParametersLock = new CheckableListItemModel { Text = Resource.CommunicationParameters };

        /// <summary>
        /// Delay choices start at Sec0, which stands for the feature being off. Saving writes the
        /// disable-after-disarming flag as true for any other choice, and loading selects Sec0 when
        /// that flag is clear.
        /// </summary>
        private readonly ComboBoxTimeItemModel _alarmHistoryNotificationDisablingDelay = new ComboBoxTimeItemModel
        {
            Text = Resource.AlarmHistoryNotificationDisablingDelay,
            ComboBoxItems = new List<object>
            {
                TimeElement.Sec0,
                TimeElement.Sec1,
                TimeElement.Sec5,
                TimeElement.Sec10,
                TimeElement.Sec15,
                TimeElement.Sec30,

                TimeElement.Min1,
                TimeElement.Min2,
                TimeElement.Min5,

                TimeElement.Min10,
                TimeElement.Min12,
                TimeElement.Min15,
                TimeElement.Min20,
                TimeElement.Min30
            },

            CustomValueType = TimeValue.TimeType.Seconds,
            Info = new Kp3wKeypad().NameShortcut ?? ""
        };

        /// <summary>
        /// Writes the same system option as _requestArmingConfirmationInCaseOfFailure. Initialize
        /// keeps only one of the two in the keypad list, depending on wired keypad support. Info
        /// joins the NameShortcut values of Kp3wKeypad and Rc30RemoteController.
        /// </summary>
        private readonly CheckableListItemModel _isRequestArmingConfirmationInCaseOfFailure = new CheckableListItemModel
        {
            Text = Resource.RequireDoubleArmingInTheEventOfZoneOrSystemFailure,
            Info = new Kp3wKeypad().NameShortcut + ", " + new Rc30RemoteController().NameShortcut
        };

        private readonly CheckableListItemModel _isAllowQuickArmingWithoutUserAuthorization = new CheckableListItemModel { Text = Resource.AllowQuickArmingWithoutUserAuthorization };

        /// <summary>
        /// Length of user access codes, from 4 to 7, so it always fits the byte the memory map
        /// parameter takes. Edits are broadcast with AccessCodeLengthChangedMessage.
        /// </summary>
        private readonly NumericListItemModel _accessCodeLength = new NumericListItemModel { Text = Resource.AccessCodeLength, Min = 4, Max = 7 };

        /// <summary>
        /// Wired keypad options. Initialize removes all six from the keypad group when the device
        /// has no wired keypad.
        /// </summary>
        private readonly CheckableListItemModel _showFailuresHistoryWithSystemDiode = new CheckableListItemModel { Text = Resource.ShowFailuresHistoryWithSYSTEMDiode };
        private readonly CheckableListItemModel _ignoreAtsFailure = new CheckableListItemModel { Text = Resource.IgnoreAtsFailure };
        private readonly CheckableListItemModel _requestArmingConfirmationInCaseOfFailure = new CheckableListItemModel { Text = Resource.RequestArmingConfirmationInCaseOfFailure };
        private readonly CheckableListItemModel _accessToAlarmAndFaultMemoryRequiresAuthorization = new CheckableListItemModel { Text = Resource.AccessToAlarmAndFaultMemoryRequiresAuthorization };
        private readonly CheckableListItemModel _alarmsAndInputsInterlockingStatesAreNotDisplayed = new CheckableListItemModel { Text = Resource.AlarmsAndInputsInterlockingStatesAreNotDisplayed };
        private readonly CheckableListItemModel _temporaryKeyboardLockAfterThreeAccessFailures = new CheckableListItemModel { Text = Resource.TemporaryKeyboardLockAfterThreeAccessFailures };
        private readonly CheckableListItemModel _useDuressCode = new CheckableListItemModel { Text = Resource.UseDuressCode };
        private readonly CheckableListItemModel _showPartitionArmingModeInsteadOfInputsInterlockingStates = new CheckableListItemModel { Text = Resource.ShowPartitionArmingModeInsteadOfInputsInterlockingStates };
        /// <summary>
        /// Checked means the embedded HTTP server flag is off. The value is inverted both when
        /// loading and when saving.
        /// </summary>
        private readonly CheckableListItemModel _embeddedWWWServer = new CheckableListItemModel { Text = Resource.WWWServer };
        private readonly CheckableListItemModel _preventArmingUsingWiredKeypadWhenInputsAreAlarmingOrSabotaged = new CheckableListItemModel { Text = Resource.PreventArmingUsingWiredKeypadWhenInputsAreAlarmingOrSabotaged };

        /// <summary>
        /// Device support flags for the current configuration. It stays null until Initialize runs,
        /// and most load, save and validate branches read it.
        /// </summary>
        private DeviceSupportedProperties _support;

        private GroupListItemModel _photoServerGroup = new GroupListItemModel { Text = Resource.PhotoServer };
        /// <summary>
        /// Checked on load when the stored address for that route is non-empty. When a box is
        /// unchecked, saving writes an empty address for its route.
        /// </summary>
        private readonly CheckableListItemModel _isCellularNetworkPhotoServer = new CheckableListItemModel { Text = Resource.CellularNetwork };
        private readonly CheckableListItemModel _isEthernetPhotoServer = new CheckableListItemModel { Text = Resource.EthernetAndWifi };

        /// <summary>
        /// Address of up to 31 characters, checked with Functions.IsValidBasicText.
        /// </summary>
        private readonly TextListItemModel _ethernetPhotoServerAddress = new TextListItemModel(31)
        {
            Text = Resource.Address,
            ValueRegexAction = Functions.IsValidBasicText,
            Hint = Resource.ServerAddressHint,
            IsVisible = false
        };

        private readonly TextNumericPortListItemModel _ethernetPhotoServerPortNumber;

        /// <summary>
        /// Static or dynamic IP choice. Its handler hides the address, mask, gate and DNS fields
        /// while a DHCP type is selected.
        /// </summary>
        private readonly ComboBoxListItemModel _networkParameterIP = new ComboBoxListItemModel
        {
            Text = Resource.Ip,
            ComboBoxItems = new List<object>
            {
                IpType.Static,
                IpType.DHCP
            },
            IsVisible = false
        };

        private readonly TextListItemModel _networkParameterAddress = new TextListItemModel(15)
        {
            Text = Resource.AddressIP,
            IsVisible = false,
            ValueRegexAction = Functions.IsValidBasicText,
            Hint = Resource.AddressIPHint
        };

        /// <summary>
        /// Mask, gate and DNS fields have no validator set, and UpdateContext writes them without a
        /// validation check.
        /// </summary>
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

        private HeaderListItemModel _sim1PhotoServerGroup = new HeaderListItemModel
        {
            Text = Resource.SIM1,
            IsVisible = false
        };

        private readonly TextListItemModel _sim1PhotoServerAddress = new TextListItemModel(31)
        {
            Text = Resource.Address,
            ValueRegexAction = Functions.IsValidBasicText,
            Hint = Resource.ServerAddressHint
        };

        private readonly TextNumericPortListItemModel _sim1PhotoServerPortNumber;

        /// <summary>
        /// Made visible by the dual SIM and cellular handlers, and only while both boxes are
        /// checked.
        /// </summary>
        private HeaderListItemModel _sim2PhotoServerGroup = new HeaderListItemModel
        {
            Text = Resource.SIM2,
            IsVisible = false
        };

        private readonly TextListItemModel _sim2PhotoServerAddress = new TextListItemModel(31)
        {
            Text = Resource.Address,
            ValueRegexAction = Functions.IsValidBasicText,
            Hint = Resource.ServerAddressHint
        };

        private readonly TextNumericPortListItemModel _sim2PhotoServerPortNumber;

        /// <summary>
        /// Primary APN settings sit under the SIM1 photo server header. They are loaded in
        /// Initialize and ViewAppearing and saved only when the device supports a photo server.
        /// </summary>
        private readonly HeaderListItemModel _primaryApnGroup = new HeaderListItemModel
        {
            Text = Resource.APNParameters,
            IsVisible = false
        };

        private readonly TextListItemModel _primaryApnName = new TextListItemModel(31)
        {
            Text = Resource.APN,
            Hint = Resource.APNNameHint
        };

        private readonly TextListItemModel _primaryApnUserId = new TextListItemModel(31)
        {
            Text = Resource.UserId,
            Hint = Resource.APNUserIdHint
        };

        private readonly PasswordTextListItemModel _primaryApnUserPassword;

        /// <summary>
        /// Backup APN settings sit under the SIM2 header. They are loaded and saved only for dual
        /// SIM devices.
        /// </summary>
        private readonly HeaderListItemModel _backupApnGroup = new HeaderListItemModel
        {
            Text = Resource.APNParameters
        };

        private readonly TextListItemModel _backupApnName = new TextListItemModel(31)
        {
            Text = Resource.APN
        };

        private readonly TextListItemModel _backupApnUserId = new TextListItemModel(31)
        {
            Text = Resource.UserId
        };

        private readonly PasswordTextListItemModel _backupApnUserPassword;

        /// <summary>
        /// Source of the current configuration, support flags and authorization type. It also holds
        /// the observable device that this page updates.
        /// </summary>
        private readonly IDataContext _context;

        private readonly IMemoryMapService _memoryMapService;
        private readonly IAppConfigurationService _appConfigurationService;

        /// <summary>
        /// Set while Initialize loads the remote management checkbox, so CheckEnableEdit does
        /// nothing for that programmatic change.
        /// </summary>
        private bool _noActions;
        /// <summary>
        /// Stays false until Initialize first enables it, and is false again while the admin access
        /// check runs. Because of this, flipping the checkbox back after a refused check does not
        /// open the dialog a second time.
        /// </summary>
        private bool _canShowAccessToModifyUsersDialog;

        /// <summary>
        /// Access code length last synchronised from the shared device. The length handler
        /// publishes a change only when the edited value differs from it.
        /// </summary>
        private int _lastAccessCodeLength;
        #endregion

        #region Properties
        public GroupListItemModel AccessAndAuthorizationGroup
        {
            get { return _accessAndAuthorizationGroup; }
            set { SetProperty(ref _accessAndAuthorizationGroup, value); }
        }

        public GroupListItemModel LocksGroup
        {
            get { return _locksGroup; }
            set { SetProperty(ref _locksGroup, value); }
        }

        public GroupListItemModel KeypadGroup
        {
            get { return _keypadGroup; }
            set { SetProperty(ref _keypadGroup, value); }
        }

        public GroupListItemModel LossOfWirelessDevicesGroup
        {
            get { return _lossOfWirelessDevicesGroup; }
            set { SetProperty(ref _lossOfWirelessDevicesGroup, value); }
        }

        public GroupListItemModel CommunicationStabilityGroup
        {
            get { return _communicationStabilityGroup; }
            set { SetProperty(ref _communicationStabilityGroup, value); }
        }

        public GroupListItemModel OutputChirpOptions
        {
            get { return _outputChirpOptions; }
            set { SetProperty(ref _outputChirpOptions, value); }
        }

        public bool IsInstallerMode
        {
            get { return _isInstallerMode; }

            // Also raises change notifications for the computed visibilities, because both of them
            // read this value.
            set
            {
                SetProperty(ref _isInstallerMode, value);
                RaisePropertyChanged(() => PhotoServerGroupVisibility);
                RaisePropertyChanged(() => ShouldDisplayLocks);
            }
        }

        public bool LossOfWirelessGroupVisible
        {
            get { return _lossOfWirelessGroupVisible; }
            set { SetProperty(ref _lossOfWirelessGroupVisible, value); }
        }

        public DeviceSupportedProperties Support
        {
            get { return _support; }

            // Setting it re-evaluates PhotoServerGroupVisibility and ShouldDisplayLocks, which
            // read both this value and IsInstallerMode.
            set
            {
                SetProperty(ref _support, value);
                RaisePropertyChanged(() => PhotoServerGroupVisibility);
                RaisePropertyChanged(() => ShouldDisplayLocks);
            }
        }

        public GroupListItemModel PhotoServerGroup
        {
            get { return _photoServerGroup; }
            set { SetProperty(ref _photoServerGroup, value); }
        }

        /// <summary>
        /// A null Support gives false. The value is true only when the photo server is supported
        /// and the session is not in installer mode.
        /// </summary>
        public bool PhotoServerGroupVisibility => Support?.PhotoServer == true && IsInstallerMode == false;

        /// <summary>
        /// Follows the same rule as the photo server visibility, using the Locks support flag.
        /// </summary>
        public bool ShouldDisplayLocks => Support?.Locks == true && IsInstallerMode == false;
        #endregion

        #region Ctor
        /// <summary>
        /// Creates the fields that need the messenger, assembles the item tree, attaches handlers
        /// and subscribes. A NewConfigurationMessage must reach Initialize before Validate or
        /// UpdateContext run, because both read Support.
        /// </summary>
        public ControlPanelSettingsViewModel(
            IDataContext context,
            IMemoryMapService memoryMapService,
            IAppConfigurationService appConfigurationService)
        {
            _context = context;
            _memoryMapService = memoryMapService;
            _appConfigurationService = appConfigurationService;

            // The resource template has its placeholder replaced by the SIM number, so this label
            // reads 1 and the next one reads 2.
            _simCard1Pin = new PasswordTextListItemModel(15, _messenger)
            {
                Text = Resource.SimCardPinTemplate.Replace("{0}", "1"),
                Hint = Resource.EnterSimCardPin,
                CanPeek = true,
                MaxLength = 8
            };

            _simCard2Pin = new PasswordTextListItemModel(15, _messenger)
            {
                Text = Resource.SimCardPinTemplate.Replace("{0}", "2"),
                Hint = Resource.EnterSimCardPin,
                CanPeek = true,
                MaxLength = 8
            };

            // IsCodeText decides which characters count as valid for both access codes.
            _serviceCode = new PasswordTextListItemModel(7, _messenger)
            {
                Text = Resource.ServiceCode,
                Hint = Resource.EnterServiceCode,
                CanPeek = true,
                ValueRegexAction = Functions.IsCodeText
            };

            _intallerCode = new PasswordTextListItemModel(7, _messenger)
            {
                Text = Resource.InstallerCode,
                Hint = Resource.EnterInstallerCode,
                CanPeek = true,
                ValueRegexAction = Functions.IsCodeText
            };

            // APN passwords take any characters, up to 31, unlike the numeric code fields.
            _primaryApnUserPassword = new PasswordTextListItemModel(31, _messenger)
            {
                Text = Resource.UserPassword,
                CanPeek = true,
                IsNumericOnly = false,
                Hint = Resource.EnterPassword
            };

            _backupApnUserPassword = new PasswordTextListItemModel(31, _messenger)
            {
                Text = Resource.UserPassword,
                CanPeek = true,
                IsNumericOnly = false,
                Hint = Resource.EnterPassword
            };

            // Port fields take up to 5 characters and are checked with Functions.IsValidPort.
            _ethernetPhotoServerPortNumber = new TextNumericPortListItemModel(5, _messenger)
            {
                Text = Resource.Port,
                ValueRegexAction = Functions.IsValidPort,
                Hint = Resource.PortNumberHint,
                IsVisible = false
            };

            _sim1PhotoServerPortNumber = new TextNumericPortListItemModel(5, _messenger)
            {
                Text = Resource.Port,
                ValueRegexAction = Functions.IsValidPort,
                Hint = Resource.PortNumberHint
            };

            _sim2PhotoServerPortNumber = new TextNumericPortListItemModel(5, _messenger)
            {
                Text = Resource.Port,
                ValueRegexAction = Functions.IsValidPort,
                Hint = Resource.PortNumberHint
            };

            Title = Resource.ControlPanelSettings;

            // InitializeGroups only links the existing items into lists. AddActions then attaches
            // handlers to those same item objects.
            InitializeGroups();
            AddActions();

            // Subscriptions use strong references, and their tokens are kept in
            // _subscriptionTokens.
            _subscriptionTokens.Add(
                _messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));

            _subscriptionTokens.Add(
                _messenger.Subscribe<ValidateMessage>(Validate, MvxReference.Strong));

            _subscriptionTokens.Add(
                _messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));

            // This page both publishes and receives AccessCodeLengthChangedMessage.
            // AccessCodeLengthChanged decides which of those messages it acts on.
            _subscriptionTokens.Add(
                _messenger.Subscribe<AccessCodeLengthChangedMessage>(AccessCodeLengthChanged, MvxReference.Strong));
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Collects matches from each listed group under one header named after this page and
        /// returns them by adding that header to the message's list. SearchAssistant decides what
        /// matches the search text.
        /// </summary>
        private void Search(SearchMessage message)
        {
            var searchedGroup = new SearchedElementsGroup { Header = Title };

            SearchAssistant.AddGroup(this, _accessAndAuthorizationGroup, searchedGroup, message.SearchText);
            SearchAssistant.AddGroup(this, _locksGroup, searchedGroup, message.SearchText);
            SearchAssistant.AddGroup(this, _keypadGroup, searchedGroup, message.SearchText);
            SearchAssistant.AddGroup(this, _lossOfWirelessDevicesGroup, searchedGroup, message.SearchText);
            SearchAssistant.AddGroup(this, _communicationStabilityGroup, searchedGroup, message.SearchText);
            SearchAssistant.AddGroup(this, _outputChirpOptions, searchedGroup, message.SearchText);
            SearchAssistant.AddGroup(this, _photoServerGroup, searchedGroup, message.SearchText);

            message.SearchElementsGroups.Add(searchedGroup);
        }

        private void Validate(ValidateMessage message)
        {
            // Errors are labelled with a tab path built from resource names joined by an arrow.
            var tabName = Resource.ControlPanelSettings + " -> " + Resource.AccessAndAuthorization;

            ValidatorAssistant.AddIfWrong(message, _serviceCode, tabName, this);
            ValidatorAssistant.AddIfWrong(message, _intallerCode, tabName, this);
            ValidatorAssistant.AddIfWrong(message, _simCard1Pin, tabName, this);

            // The SIM2 PIN is checked only on dual SIM devices, the same condition under which
            // UpdateContext writes it.
            if (Support.DualSim)
            {
                ValidatorAssistant.AddIfWrong(message, _simCard2Pin, tabName, this);
            }

            // All six photo server address and port fields are checked whenever the feature is
            // supported, including the fields of a route whose box is unchecked.
            if (Support.PhotoServer)
            {
                var photoTabName = Resource.ControlPanelSettings + " -> " + Resource.PhotoServer;

                ValidatorAssistant.AddIfWrong(message, _ethernetPhotoServerAddress, photoTabName, this);
                ValidatorAssistant.AddIfWrong(message, _ethernetPhotoServerPortNumber, photoTabName, this);

                ValidatorAssistant.AddIfWrong(message, _sim1PhotoServerAddress, photoTabName, this);
                ValidatorAssistant.AddIfWrong(message, _sim1PhotoServerPortNumber, photoTabName, this);

                ValidatorAssistant.AddIfWrong(message, _sim2PhotoServerAddress, photoTabName, this);
                ValidatorAssistant.AddIfWrong(message, _sim2PhotoServerPortNumber, photoTabName, this);


                // Only the static IP address is validated here, and its error is filed under the
                // Ethernet network parameters path rather than this page.
                var ethernetNetworkParametersTabName = Resource.Ethernet + " -> " + Resource.NetworkParameters;

                ValidatorAssistant.AddIfWrong(message, _networkParameterAddress, ethernetNetworkParametersTabName, this);
            }
        }

        /// <summary>
        /// Builds the nested tree: child items go into the Items of a checkbox, combo box or header
        /// so they appear under their parent. It runs once from the constructor, and Initialize
        /// later removes unsupported entries from these lists.
        /// </summary>
        private void InitializeGroups()
        {
            _isTestInactiveSimCard.Items = new List<ListItemModel>
            {
                _testInactiveSimCardEveryPeriod
            };

            // The SIM2 PIN and the inactive-SIM test sit under the backup SIM switch.
            _isDualSim.Items = new List<ListItemModel>
            {
                _simCard2Pin,
                _isTestInactiveSimCard
            };

            _primaryApnGroup.Items = new List<ListItemModel>
            {
                _primaryApnName,
                _primaryApnUserId,
                _primaryApnUserPassword
            };

            // Each SIM photo server header holds its address, port and APN group. Both headers sit
            // under the cellular network switch.
            _sim1PhotoServerGroup.Items = new List<ListItemModel>
            {
                _sim1PhotoServerAddress,
                _sim1PhotoServerPortNumber,
                _primaryApnGroup
            };

            _backupApnGroup.Items = new List<ListItemModel>
            {
                _backupApnName,
                _backupApnUserId,
                _backupApnUserPassword
            };

            _sim2PhotoServerGroup.Items = new List<ListItemModel>
            {
                _sim2PhotoServerAddress,
                _sim2PhotoServerPortNumber,
                _backupApnGroup
            };

            _isCellularNetworkPhotoServer.Items = new List<ListItemModel>
            {
                _sim1PhotoServerGroup,
                _sim2PhotoServerGroup
            };

            _networkParameterIP.Items = new List<ListItemModel>
            {
                _networkParameterAddress,
                _networkParameterMask,
                _networkParameterGate,
                _networkParameterDns1,
                _networkParameterDns2
            };

            // Ethernet children include the IP choice, which in turn holds the static address
            // fields.
            _isEthernetPhotoServer.Items = new List<ListItemModel>
            {
                _ethernetPhotoServerAddress,
                _ethernetPhotoServerPortNumber,
                _networkParameterIP
            };

            // Ethernet comes first, then cellular.
            PhotoServerGroup.Items = new List<ListItemModel>
            {
                _isEthernetPhotoServer,
                _isCellularNetworkPhotoServer
            };

            AccessAndAuthorizationGroup.Items = new List<ListItemModel>
            {
                _serviceCode,
                _intallerCode,
                _simCard1Pin,
                _isDualSim,
                _accessCodeLength,
                _isUsersRemoteManagementEnable
            };

            LocksGroup.Items = new List<ListItemModel>
            {
                _isPremisesLock,
                _isDefaultsRestoralLock,
                _isCommunicationParametersLock,
                _embeddedWWWServer
            };

            // Both arming confirmation items are listed here, and Initialize removes one of them
            // according to wired keypad support.
            KeypadGroup.Items = new List<ListItemModel>
            {
                _showFailuresHistoryWithSystemDiode,
                _ignoreAtsFailure,
                _requestArmingConfirmationInCaseOfFailure,
                _accessToAlarmAndFaultMemoryRequiresAuthorization,
                _alarmsAndInputsInterlockingStatesAreNotDisplayed,
                _temporaryKeyboardLockAfterThreeAccessFailures,
                _useDuressCode,
                _showPartitionArmingModeInsteadOfInputsInterlockingStates,
                _preventArmingUsingWiredKeypadWhenInputsAreAlarmingOrSabotaged,
                _isRequestArmingConfirmationInCaseOfFailure,
                _isAllowQuickArmingWithoutUserAuthorization,
                _alarmHistoryNotificationDisablingDelay
            };

            _isCyclicallySendingNotifications.Items = new List<ListItemModel>
            {
                _lossOfWirelessDevicesRepeatEvery
            };

            LossOfWirelessDevicesGroup.Items = new List<ListItemModel>
            {
                _lossOfWirelessDevicesTimeToDetect,
                _isCyclicallySendingNotifications
            };

            _isGsmWatchdog.Items = new List<ListItemModel>
            {
                _gsmReactAfterInactivityTime,
                _gsmResetDevice
            };

            CommunicationStabilityGroup.Items = new List<ListItemModel>
            {
                _reportPowerFailureLongerThan,
                _isGsmWatchdog
            };

            OutputChirpOptions.Items = new List<ListItemModel>
            {
                _signalDuration,
                _delayBetweenSignals
            };
        }

        /// <summary>
        /// Attaches change handlers to items. It is called from the constructor and again at the
        /// end of Initialize. Each handler is assigned rather than added, so calling it again
        /// replaces the handlers instead of stacking them.
        /// </summary>
        private void AddActions()
        {
            _networkParameterIP.ChangeStateAction = () =>
            {
                // The cast expects SelectedItem to be an IpType, as in the combo box list.
                var isDhcp = IpUtils.IsDhcp((IpType)_networkParameterIP.SelectedItem);

                _networkParameterAddress.IsVisible = !isDhcp;
                _networkParameterMask.IsVisible = !isDhcp;
                _networkParameterGate.IsVisible = !isDhcp;
                _networkParameterDns1.IsVisible = !isDhcp;
                _networkParameterDns2.IsVisible = !isDhcp;
            };

            _isUsersRemoteManagementEnable.ChangeStateAction = CheckEnableEdit;

            // Uses the same DHCP visibility logic as the IP choice, so the static fields follow
            // the current selection when Ethernet is toggled.
            _isEthernetPhotoServer.ChangeStateAction = () =>
            {
                var isDhcp = IpUtils.IsDhcp((IpType)_networkParameterIP.SelectedItem);

                _networkParameterAddress.IsVisible = !isDhcp;
                _networkParameterMask.IsVisible = !isDhcp;
                _networkParameterGate.IsVisible = !isDhcp;
                _networkParameterDns1.IsVisible = !isDhcp;
                _networkParameterDns2.IsVisible = !isDhcp;
            };

            _isDualSim.ChangeStateAction = () =>
            {
                // Copies the flag to the shared device so code reading that device sees it before
                // saving.
                _context.ObservableDevice.IsDualSim = _isDualSim.Checked;

                // SIM2 photo server header shows only when both the backup SIM and the cellular
                // route are checked; the cellular handler below applies the same rule.
                _sim2PhotoServerGroup.IsVisible = _isDualSim.Checked && _isCellularNetworkPhotoServer.Checked;
            };

            _isCellularNetworkPhotoServer.ChangeStateAction = () =>
            {
                _sim2PhotoServerGroup.IsVisible = _isDualSim.Checked && _isCellularNetworkPhotoServer.Checked;
            };

            _isPremisesLock.ChangeStateAction = () =>
            {
                // Each lock handler copies its checkbox into the matching static SummaryHelper
                // flag.
                SummaryHelper.IsPremisesLocked = _isPremisesLock.Checked;
            };

            _isDefaultsRestoralLock.ChangeStateAction = () =>
            {
                SummaryHelper.IsDefaultsRestoralLocked = _isDefaultsRestoralLock.Checked;
            };

            _isCommunicationParametersLock.ChangeStateAction = () =>
            {
                SummaryHelper.IsCommunicationParametersLocked = _isCommunicationParametersLock.Checked;
            };

            _embeddedWWWServer.ChangeStateAction = () =>
            {
                SummaryHelper.IsEmbeddedWWWServerLocked = _embeddedWWWServer.Checked;
            };

            _alarmsAndInputsInterlockingStatesAreNotDisplayed.ChangeStateAction = () =>
            {
                // The partition arming mode option is shown only while alarm and input states are
                // displayed.
                _showPartitionArmingModeInsteadOfInputsInterlockingStates.IsVisible = !_alarmsAndInputsInterlockingStatesAreNotDisplayed.Checked;
            };

            // Publishes only when the edited value differs from _lastAccessCodeLength. For
            // example, going from 4 to 6 writes 6 to the shared device and sends OldLength 4 and
            // NewLength 6. This handler does not update _lastAccessCodeLength itself.
            _accessCodeLength.ChangeStateAction = () =>
            {
                var value = (int)_accessCodeLength.ObservableValue;
                if (value != _lastAccessCodeLength)
                {
                    _context.ObservableDevice.AccessCodeLength = (int)_accessCodeLength.Value;

                    _messenger.Publish(new AccessCodeLengthChangedMessage(this)
                    {
                        NewLength = value,
                        OldLength = _lastAccessCodeLength
                    });
                }
            };
        }

        /// <summary>
        /// Acts only when the old and new lengths match, copying the shared device's length into
        /// _lastAccessCodeLength and the numeric item. Messages that this page publishes always
        /// carry different lengths, so this handler ignores them.
        /// </summary>
        private void AccessCodeLengthChanged(AccessCodeLengthChangedMessage message)
        {
            if (message.OldLength == message.NewLength)
            {
                _lastAccessCodeLength = _context.ObservableDevice.AccessCodeLength;
                _accessCodeLength.Value = _context.ObservableDevice.AccessCodeLength;
            }
        }

        /// <summary>
        /// Runs when the remote management checkbox changes. It is skipped while loading or while a
        /// check is already running; otherwise it asks CheckCode to confirm the administrator and
        /// flips the checkbox back on refusal. That flip re-enters this method and returns early,
        /// because the dialog flag is still false.
        /// </summary>
        private async void CheckEnableEdit()
        {
            if (_noActions)
            {
                return;
            }

            if (_canShowAccessToModifyUsersDialog == false)
            {
                return;
            }

            _canShowAccessToModifyUsersDialog = false;

            // Takes the first user in the administrator category, or null when there is none.
            var adminUser = _context.ObservableDevice.Users.FirstOrDefault(user => user.Category == UserCategoryType.Administrator);
            if (await CheckCode(adminUser) == false)
            {
                _isUsersRemoteManagementEnable.Checked = !_isUsersRemoteManagementEnable.Checked;
            }

            _canShowAccessToModifyUsersDialog = true;
        }

        /// <summary>
        /// Returns true without a dialog when the app's stored admin code is non-null and equals
        /// the administrator's code. Otherwise it opens the access dialog with the user as its
        /// parameter and returns the dialog's bool result.
        /// </summary>
        private async Task<bool> CheckCode(IUser adminUser)
        {
            var masterCode = _appConfigurationService.GetAdminCode();

            if (masterCode != null && masterCode == adminUser?.Code)
            {
                return true;
            }

            var model = Mvx.IoCProvider.IoCConstruct<AccessToModifyUsersDialogViewModel>();
            model.Title = Resource.AccessToModifyUsers;
            return await _navigationService.Navigate<IUser, bool>(model, adminUser);
        }

        /// <summary>
        /// Runs each time the view appears. It masks the passwords again, resynchronises access
        /// code length with the shared device, and reloads the network parameters and APN settings
        /// from the current configuration.
        /// </summary>
        public override void ViewAppearing()
        {
            _simCard1Pin.DisplayValue = false;
            _simCard2Pin.DisplayValue = false;
            _intallerCode.DisplayValue = false;
            _serviceCode.DisplayValue = false;

            _lastAccessCodeLength = _context.ObservableDevice.AccessCodeLength;
            _accessCodeLength.Value = _context.ObservableDevice.AccessCodeLength;

            LoadNetworkAndApnParameters();
        }

        private void LoadNetworkAndApnParameters()
        {
            var config = _context.CurrentContext.Config;

            // IpUtils derives the IP type from the stored address, and that selection then decides
            // which static fields the handlers show.
            var complexParameterAddress = _memoryMapService.GetParam<CpxEthernetNetworkParametersAddress>(config).Value;
            _networkParameterAddress.Value = complexParameterAddress;
            _networkParameterMask.Value = _memoryMapService.GetParam<CpxEthernetNetworkParametersMask>(config).Value;
            _networkParameterGate.Value = _memoryMapService.GetParam<CpxEthernetNetworkParametersGate>(config).Value;
            _networkParameterDns1.Value = _memoryMapService.GetParam<CpxEthernetNetworkParametersDns1>(config).Value;
            _networkParameterDns2.Value = _memoryMapService.GetParam<CpxEthernetNetworkParametersDns2>(config).Value;
            _networkParameterIP.SelectedItem = IpUtils.GetIpType(complexParameterAddress);

            _networkParameterIP.SelectedItem = IpUtils.GetIpType(complexParameterAddress);

            _primaryApnName.Value = _memoryMapService.GetParam<CpxPrimaryNameApn>(config).Value;
            _primaryApnUserId.Value = _memoryMapService.GetParam<CpxPrimaryUseIdApn>(config).Value;
            _primaryApnUserPassword.Value = _memoryMapService.GetParam<CpxPrimaryUserPasswordApn>(config).Value;

            // Reads support from the context directly, not through the Support property.
            if (_context.CurrentContext.Properties.Support.DualSim)
            {
                _backupApnName.Value = _memoryMapService.GetParam<CpxBackupNameApn>(config).Value;
                _backupApnUserId.Value = _memoryMapService.GetParam<CpxBackupUseIdApn>(config).Value;
                _backupApnUserPassword.Value = _memoryMapService.GetParam<CpxBackupUserPasswordApn>(config).Value;
            }
        }

        /// <summary>
        /// Loads a newly received configuration. Support and installer mode are set first because
        /// later steps and the visibility properties read them. Each item is then filled, and items
        /// for unsupported features are removed; removing an item that is already gone returns
        /// false and changes nothing. The method ends by clearing the SummaryHelper lock flags and
        /// reattaching handlers.
        /// </summary>
        private void Initialize(NewConfigurationMessage obj)
        {
            var config = _context.CurrentContext.Config;

            Support = _context.CurrentContext.Properties.Support;

            IsInstallerMode = _context.CurrentContext.AuthorizationType == AuthorizationType.Installer;
            // The communication parameters lock is hidden in installer mode.
            _isCommunicationParametersLock.IsVisible = IsInstallerMode == false;

            var globalOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);

            _isDualSim.Checked = globalOptions.IsDualSimEnable;
            _simCard1Pin.Value = _memoryMapService.GetParam<CpxSim1CardPin>(config).Value;

            if (Support.DualSim)
            {
                _simCard2Pin.Value = _memoryMapService.GetParam<CpxSim2CardPin>(config).Value;

                // The stored interval is converted to whole hours, and zero means the test is off.
                // A stored zero leaves the box unchecked with the default hours on the slider; a
                // stored 5 hours checks the box and shows 5.
                var hours = (long)Converters.TenMilisecondsToHours(_memoryMapService.GetParam<CpxTestInactiveSimCard>(config).Value);
                _testInactiveSimCardEveryPeriod.Value = hours == 0 ? (long)Converters.TenMilisecondsToHours(CpxTestInactiveSimCard.Default) : hours;

                _isTestInactiveSimCard.Checked = hours > 0;
            }
            else
            {
                // Without dual SIM support, the whole backup SIM branch, including its PIN and
                // test children, is removed from the list.
                AccessAndAuthorizationGroup.Items.Remove(_isDualSim);
            }

            // _noActions and the dialog flag surround this assignment so the checkbox handler does
            // not ask for admin access while the stored value loads. The dialog flag ends as true
            // and stays true afterwards.
            _noActions = true;

            _canShowAccessToModifyUsersDialog = false;
            var restrictions = _memoryMapService.GetParam<CpxRestrictions>(config);
            _isUsersRemoteManagementEnable.Checked = restrictions.IsAllowUsersRemoteManagement;
            _canShowAccessToModifyUsersDialog = true;

            _noActions = false;

            if (Support.WirelessDevice)
            {
                // Detection time is passed to LoadValueFrom in hours, the combo box's custom value
                // type.
                var timeToDetect = Converters.TenMilisecondsToHours(_memoryMapService.GetParam<CpxTimeToDetectLossOfWirelessDevice>(config).Value);
                _lossOfWirelessDevicesTimeToDetect.LoadValueFrom(timeToDetect, true);

                // Follows the same zero rule as the inactive-SIM test: zero unchecks repetition
                // and shows the default interval.
                var repeatEvery = (long)Converters.TenMilisecondsToHours(_memoryMapService.GetParam<CpxLossOfWirelessDeviceRepeatEvery>(config).Value);
                _lossOfWirelessDevicesRepeatEvery.Value = repeatEvery == 0 ? (long)Converters.TenMilisecondsToHours(CpxLossOfWirelessDeviceRepeatEvery.Default) : repeatEvery;

                _isCyclicallySendingNotifications.Checked = repeatEvery > 0;
            }

            // Chirp timings are converted to milliseconds, the custom unit of both combo boxes.
            var delayBetweenSignals = Converters.TenMilisecondsToMiliseconds(_memoryMapService.GetParam<CpxChirpOptionsDelayBetweenSignals>(config).Value);
            _delayBetweenSignals.LoadValueFrom(delayBetweenSignals, false);

            var signalDuration = Converters.TenMilisecondsToMiliseconds(_memoryMapService.GetParam<CpxChirpOptionsSignalDuration>(config).Value);
            _signalDuration.LoadValueFrom(signalDuration, false);

            // GSM watchdog settings are read as one parameter selected by WatchdogType.Gsm and
            // spread over the switch, time and reset items.
            var gsmWatchdogParams = _memoryMapService.GetParam<CpxWatchdogSettingsParam>(config, WatchdogType.Gsm);
            WatchdogAssistant.SetWatchdogControls<CpxWatchdogTimeoutParam, CpxWatchdogOptionsParam>(
                _isGsmWatchdog,
                _gsmReactAfterInactivityTime,
                _gsmResetDevice,
                gsmWatchdogParams);

            // The power failure threshold is loaded in seconds, the combo box's custom unit.
            var powerFailure = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<CpxDetectionPowerFailureAfterTime>(config).Value);
            _reportPowerFailureLongerThan.LoadValueFrom(powerFailure, true);

            if (Support.PhotoServer)
            {
                _ethernetPhotoServerAddress.Value = _memoryMapService.GetParam<CpxEthernetPhotoServerAddress>(config).Value;
                // Stored port strings pass through long parsing, so "0080" becomes "80", and any
                // value that does not parse becomes an empty field.
                _ethernetPhotoServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<CpxEthernetPhotoServerPort>(config).Value, out var ethernetPort) ? ethernetPort.ToString() : String.Empty;

                _sim1PhotoServerAddress.Value = _memoryMapService.GetParam<CpxSim1PhotoServerAddress>(config).Value;
                _sim1PhotoServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<CpxSim1PhotoServerPort>(config).Value, out var sim1Port) ? sim1Port.ToString() : String.Empty;

                _sim2PhotoServerAddress.Value = _memoryMapService.GetParam<CpxSim2PhotoServerAddress>(config).Value;
                _sim2PhotoServerPortNumber.Value = long.TryParse(_memoryMapService.GetParam<CpxSim2PhotoServerPort>(config).Value, out var sim2Port) ? sim2Port.ToString() : String.Empty;

                // Route switches come from the loaded addresses: a non-empty address means the
                // route is in use.
                _isEthernetPhotoServer.Checked = !string.IsNullOrEmpty(_ethernetPhotoServerAddress.ObservableValue);
                _isCellularNetworkPhotoServer.Checked = !string.IsNullOrEmpty(_sim1PhotoServerAddress.ObservableValue);
            }

            _serviceCode.Value = _memoryMapService.GetParam<CpxServiceCode>(config).Value;
            _intallerCode.Value = _memoryMapService.GetParam<CpxInstallerCode>(config).Value;

            if (Support.ServerWWW)
            {
                // Inverted: the box is checked when the embedded HTTP server flag is off.
                _embeddedWWWServer.Checked = !globalOptions.IsEmbeddedHttpServer;
            }
            else
            {
                LocksGroup.Items.Remove(_embeddedWWWServer);
            }

            var systemOptions = _memoryMapService.GetParam<CpxSystemOptions>(config);

            //Keypad Settings

            if (Support.QuickArming)
            {
                _isAllowQuickArmingWithoutUserAuthorization.Checked = systemOptions.IsAllowQuickArmingWithoutUserAuthorization;
            }
            else
            {
                KeypadGroup.Items.Remove(_isAllowQuickArmingWithoutUserAuthorization);
            }

            // The keypad group title depends on whether both keypads and remote controllers are
            // supported.
            if (Support.ControlPanelSettingsKeypadAndRemotesBothSupported)
            {
                KeypadGroup.Text = Resource.KeypadAndRemoteController;
            }
            else
            {
                KeypadGroup.Text = Resource.Keypad;
            }

            if (Support.UseDuressCode)
            {
                _useDuressCode.Checked = systemOptions.IsUseDuressCode;
            }
            else
            {
                KeypadGroup.Items.Remove(_useDuressCode);
            }

            // With a wired keypad, the six wired options are loaded and the generic confirmation
            // item is removed. Without one, the wired options are removed and the generic item
            // takes the shared confirmation flag.
            if (Support.WiredKeypad)
            {
                _showFailuresHistoryWithSystemDiode.Checked = systemOptions.IsShowFailuresHistoryWithSystemDiode;
                _ignoreAtsFailure.Checked = systemOptions.IsIgnoreAtsFailure;
                _requestArmingConfirmationInCaseOfFailure.Checked = systemOptions.IsRequestArmingConfirmationInCaseOfFailure;
                _accessToAlarmAndFaultMemoryRequiresAuthorization.Checked = systemOptions.IsAccessToAlarmAndFaultMemoryRequiresAuthorization;
                _alarmsAndInputsInterlockingStatesAreNotDisplayed.Checked = systemOptions.IsAlarmsAndInputsInterlockingStatesAreNotDisplayed;
                _temporaryKeyboardLockAfterThreeAccessFailures.Checked = systemOptions.IsTemporaryKeyboardLockAfterThreeAccessFailures;

                KeypadGroup.Items.Remove(_isRequestArmingConfirmationInCaseOfFailure);
            }
            else
            {
                KeypadGroup.Items.Remove(_showFailuresHistoryWithSystemDiode);
                KeypadGroup.Items.Remove(_ignoreAtsFailure);
                KeypadGroup.Items.Remove(_requestArmingConfirmationInCaseOfFailure);
                KeypadGroup.Items.Remove(_accessToAlarmAndFaultMemoryRequiresAuthorization);
                KeypadGroup.Items.Remove(_alarmsAndInputsInterlockingStatesAreNotDisplayed);
                KeypadGroup.Items.Remove(_temporaryKeyboardLockAfterThreeAccessFailures);

                _isRequestArmingConfirmationInCaseOfFailure.Checked = systemOptions.IsRequestArmingConfirmationInCaseOfFailure;
            }

            if (Support.PartitionArmingModeInsteadInputsInterlockingStates)
            {
                _showPartitionArmingModeInsteadOfInputsInterlockingStates.Checked = systemOptions.IsShowPartitionArmingModeInsteadOfInputsInterlockingStates;
            }
            else
            {
                KeypadGroup.Items.Remove(_showPartitionArmingModeInsteadOfInputsInterlockingStates);
            }

            if (Support.PreventArming)
            {
                _preventArmingUsingWiredKeypadWhenInputsAreAlarmingOrSabotaged.Checked = systemOptions.IsPreventArmingUsingWiredKeypadWhenInputsAreAlarmingOrSabotaged;
            }
            else
            {
                KeypadGroup.Items.Remove(_preventArmingUsingWiredKeypadWhenInputsAreAlarmingOrSabotaged);
            }

            // Lock states load only when locks are supported. The communication parameters lock
            // comes from its own parameter rather than the system options.
            if (Support.Locks)
            {
                _isPremisesLock.Checked = systemOptions.IsPremisesLock;
                _isDefaultsRestoralLock.Checked = systemOptions.IsDefaultsRestoralLock;

                var communicationParametersLock = _memoryMapService.GetParam<CpxCommunicationParametersLock>(config);
                _isCommunicationParametersLock.Checked = communicationParametersLock.IsLock;
            }

            // The loss-of-wireless group shows only outside installer mode and only on devices
            // with wireless support.
            LossOfWirelessGroupVisible = !IsInstallerMode && Support.WirelessDevice;

            // Selecting Sec0 here covers the disabled case even on devices without the delay
            // parameter, because UpdateContext always writes the flag from this selection.
            if (systemOptions.IsAfterDisarmingDisableAlarmHistoryNotification == false)
            {
                _alarmHistoryNotificationDisablingDelay.SelectedItem = TimeElement.Sec0;
            }

            //Access and Authorization Settings
            if (Support.AccessCodeLength)
            {
                // The numeric item takes the stored length, while _lastAccessCodeLength takes the
                // shared device's value. A later change event therefore compares the edit against
                // the shared device.
                var accessCodeLength = _memoryMapService.GetParam<CpxUserCodeLength>(config);
                _lastAccessCodeLength = _context.ObservableDevice.AccessCodeLength;
                _accessCodeLength.Value = accessCodeLength.Value;
            }
            else
            {
                AccessAndAuthorizationGroup.Items.Remove(_accessCodeLength);
            }

            if (Support.AlarmHistoryNotificationDisabling)
            {
                var alarmHistoryNotificationDisablingDelay = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<CpxAlarmHistoryNotificationDisablingDelay>(config).Value);

                if (systemOptions.IsAfterDisarmingDisableAlarmHistoryNotification)
                {
                    // When the feature is enabled but the stored delay is under 0.1 s, Sec10 is
                    // selected so the enabled state is not shown as Sec0, which means off. Any
                    // other delay loads normally in seconds.
                    if (Math.Abs(alarmHistoryNotificationDisablingDelay) < 0.1)
                    {
                        _alarmHistoryNotificationDisablingDelay.SelectedItem = TimeElement.Sec10;
                    }
                    else
                    {
                        _alarmHistoryNotificationDisablingDelay.LoadValueFrom(alarmHistoryNotificationDisablingDelay, true);
                    }
                }

                // Info is Kp3wKeypad's NameShortcut, or an empty string if that is null, when both
                // keypads and remotes are supported; otherwise it is the wired-keypad-only text.
                // In the first case the item is removed from the list anyway.
                _alarmHistoryNotificationDisablingDelay.Info = Support.ControlPanelSettingsKeypadAndRemotesBothSupported
                    ? new Kp3wKeypad().NameShortcut ?? ""
                    : Resource.OnlyForWiredKeypad;

                if (Support.ControlPanelSettingsKeypadAndRemotesBothSupported)
                {
                    KeypadGroup.Items.Remove(_alarmHistoryNotificationDisablingDelay);
                }
            }
            else
            {
                KeypadGroup.Items.Remove(_alarmHistoryNotificationDisablingDelay);
            }

            // After loading, the SummaryHelper lock flags are reset to false. This overwrites
            // anything the lock checkboxes set while they were being loaded.
            var isLocked = false;

            SummaryHelper.IsPremisesLocked = isLocked;
            SummaryHelper.IsEmbeddedWWWServerLocked = isLocked;
            SummaryHelper.IsDefaultsRestoralLocked = isLocked;
            SummaryHelper.IsCommunicationParametersLocked = isLocked;

            LoadNetworkAndApnParameters();

            // Replaces the constructor's handlers with identical ones.
            AddActions();
        }

        /// <summary>
        /// Writes item values into the given device's configuration. With validates true, each
        /// validated field is written only if it passes, so a failing field keeps its stored value;
        /// with false, every field is written. Composite parameters are read, changed and written
        /// back so their other options keep their stored values.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            var config = device.Config;

            if ((validates == false) || ValidatorAssistant.FieldValidates(_simCard1Pin))
            {
                _memoryMapService.SetParam<CpxSim1CardPin>(config, _simCard1Pin.Value);
            }

            if (Support.DualSim)
            {
                // The dual SIM flag is part of the global options, which are read and saved here
                // and again further down for the HTTP server flag.
                var globalOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);
                globalOptions.IsDualSimEnable = _isDualSim.Checked;
                _memoryMapService.SetParam(config, globalOptions);

                if ((validates == false) || ValidatorAssistant.FieldValidates(_simCard2Pin))
                {
                    _memoryMapService.SetParam<CpxSim2CardPin>(config, _simCard2Pin.Value);
                }

                // Slider hours are converted back with HoursToTenMiliseconds and cast to uint.
                _memoryMapService.SetParam<CpxTestInactiveSimCard>(config, _isTestInactiveSimCard.Checked ? (uint)Converters.HoursToTenMiliseconds(_testInactiveSimCardEveryPeriod.Value) : 0u);
            }

            if (Support.WirelessDevice)
            {
                // SelectedValueInCustomValueType gives hours for this combo box; the value is
                // converted back for storage.
                var timeToDetect = _lossOfWirelessDevicesTimeToDetect.SelectedValueInCustomValueType.Value;
                _memoryMapService.SetParam<CpxTimeToDetectLossOfWirelessDevice>(config, (uint)Converters.HoursToTenMiliseconds(timeToDetect));

                _memoryMapService.SetParam<CpxLossOfWirelessDeviceRepeatEvery>(config, _isCyclicallySendingNotifications.Checked ? (uint)Converters.HoursToTenMiliseconds(_lossOfWirelessDevicesRepeatEvery.Value) : 0u);
            }

            var restrictions = _memoryMapService.GetParam<CpxRestrictions>(config);
            // Only the remote management option of the restrictions parameter changes here.
            restrictions.IsAllowUsersRemoteManagement = _isUsersRemoteManagementEnable.CheckedObservable;
            _memoryMapService.SetParam(config, restrictions);

            if (Support.PhotoServer)
            {
                if ((validates == false) || ValidatorAssistant.FieldValidates(_ethernetPhotoServerAddress))
                {
                    // An unchecked route writes an empty address, which Initialize later reads
                    // back as the route being off. The SIM2 address, by contrast, is written as
                    // entered.
                    _memoryMapService.SetParam<CpxEthernetPhotoServerAddress>(config, _isEthernetPhotoServer.Checked ? _ethernetPhotoServerAddress.Value : string.Empty);
                }

                if ((validates == false) || ValidatorAssistant.FieldValidates(_ethernetPhotoServerPortNumber))
                {
                    // An empty port writes an empty string. Otherwise the text is parsed and
                    // written back normalised, so "0443" is stored as "443".
                    _memoryMapService.SetParam<CpxEthernetPhotoServerPort>(config, string.IsNullOrEmpty(_ethernetPhotoServerPortNumber.Value) ? "" : long.Parse(_ethernetPhotoServerPortNumber.Value).ToString());
                }

                if ((validates == false) || ValidatorAssistant.FieldValidates(_sim1PhotoServerAddress))
                {
                    _memoryMapService.SetParam<CpxSim1PhotoServerAddress>(config, _isCellularNetworkPhotoServer.Checked ? _sim1PhotoServerAddress.Value : string.Empty);
                }

                if ((validates == false) || ValidatorAssistant.FieldValidates(_sim1PhotoServerPortNumber))
                {
                    _memoryMapService.SetParam<CpxSim1PhotoServerPort>(config, string.IsNullOrEmpty(_sim1PhotoServerPortNumber.Value) ? "" : long.Parse(_sim1PhotoServerPortNumber.Value).ToString());
                }

                if ((validates == false) || ValidatorAssistant.FieldValidates(_sim2PhotoServerAddress))
                {
                    _memoryMapService.SetParam<CpxSim2PhotoServerAddress>(config, _sim2PhotoServerAddress.Value);
                }

                if ((validates == false) || ValidatorAssistant.FieldValidates(_sim2PhotoServerPortNumber))
                {
                    _memoryMapService.SetParam<CpxSim2PhotoServerPort>(config, string.IsNullOrEmpty(_sim2PhotoServerPortNumber.Value) ? "" : long.Parse(_sim2PhotoServerPortNumber.Value).ToString());
                }

                // With DHCP selected, all network parameter strings are written empty. Only the
                // address is subject to validation.
                var isDhcp = IpUtils.IsDhcp((IpType)_networkParameterIP.SelectedItem);

                if ((validates == false) || ValidatorAssistant.FieldValidates(_networkParameterAddress))
                {
                    _memoryMapService.SetParam<CpxEthernetNetworkParametersAddress>(config, isDhcp ? "" : _networkParameterAddress.Value);
                }
                _memoryMapService.SetParam<CpxEthernetNetworkParametersMask>(config, isDhcp ? "" : _networkParameterMask.Value);
                _memoryMapService.SetParam<CpxEthernetNetworkParametersGate>(config, isDhcp ? "" : _networkParameterGate.Value);
                _memoryMapService.SetParam<CpxEthernetNetworkParametersDns1>(config, isDhcp ? "" : _networkParameterDns1.Value);
                _memoryMapService.SetParam<CpxEthernetNetworkParametersDns2>(config, isDhcp ? "" : _networkParameterDns2.Value);

                // The primary APN name and user id come from ObservableValue, and the password
                // comes from Value.
                _memoryMapService.SetParam<CpxPrimaryNameApn>(config, _primaryApnName.ObservableValue);
                _memoryMapService.SetParam<CpxPrimaryUseIdApn>(config, _primaryApnUserId.ObservableValue);
                _memoryMapService.SetParam<CpxPrimaryUserPasswordApn>(config, _primaryApnUserPassword.Value);

                // Backup APN values are written only on dual SIM devices, the same condition used
                // when loading them.
                if (_context.CurrentContext.Properties.Support.DualSim)
                {
                    _memoryMapService.SetParam<CpxBackupNameApn>(config, _backupApnName.ObservableValue);
                    _memoryMapService.SetParam<CpxBackupUseIdApn>(config, _backupApnUserId.ObservableValue);
                    _memoryMapService.SetParam<CpxBackupUserPasswordApn>(config, _backupApnUserPassword.Value);
                }
            }

            // Chirp timings are read in milliseconds and converted back with
            // MilisecondsToTenMiliseconds.
            var delayBetweenSignals = _delayBetweenSignals.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<CpxChirpOptionsDelayBetweenSignals>(config, (uint)Converters.MilisecondsToTenMiliseconds(delayBetweenSignals));

            var signalDuration = _signalDuration.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<CpxChirpOptionsSignalDuration>(config, (uint)Converters.MilisecondsToTenMiliseconds(signalDuration));

            // WatchdogAssistant builds the GSM watchdog parameter from the switch, time and reset
            // items.
            var gsmWatchdogParams = WatchdogAssistant.GetWatchdogParams<CpxWatchdogSettingsParam, CpxWatchdogTimeoutParam, CpxWatchdogOptionsParam>(WatchdogType.Gsm, _isGsmWatchdog, _gsmReactAfterInactivityTime, _gsmResetDevice);
            _memoryMapService.SetParam(config, gsmWatchdogParams);

            // The power failure threshold is read in seconds and converted with
            // SecondsToTenMiliseconds.
            var powerFailure = _reportPowerFailureLongerThan.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<CpxDetectionPowerFailureAfterTime>(config, (uint)Converters.SecondsToTenMiliseconds(powerFailure));

            if ((validates == false) || ValidatorAssistant.FieldValidates(_serviceCode))
            {
                _memoryMapService.SetParam<CpxServiceCode>(config, _serviceCode.Value);
            }

            if ((validates == false) || ValidatorAssistant.FieldValidates(_intallerCode))
            {
                _memoryMapService.SetParam<CpxInstallerCode>(config, _intallerCode.Value);
            }

            if (Support.ServerWWW)
            {
                var globalOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);
                // Stores the inverse of the checkbox, matching the inverted load in Initialize.
                globalOptions.IsEmbeddedHttpServer = _embeddedWWWServer.Checked == false;
                _memoryMapService.SetParam(config, globalOptions);
            }

            var systemOptions = _memoryMapService.GetParam<CpxSystemOptions>(config);

            // The generic confirmation item is written first. On wired keypad devices, the wired
            // item then overwrites the same flag, so the item Initialize left in the list decides
            // the stored value.
            systemOptions.IsRequestArmingConfirmationInCaseOfFailure = _isRequestArmingConfirmationInCaseOfFailure.Checked;

            if (Support.QuickArming)
            {
                systemOptions.IsAllowQuickArmingWithoutUserAuthorization = _isAllowQuickArmingWithoutUserAuthorization.Checked;
            }

            if (Support.WiredKeypad)
            {
                systemOptions.IsShowFailuresHistoryWithSystemDiode = _showFailuresHistoryWithSystemDiode.Checked;
                systemOptions.IsIgnoreAtsFailure = _ignoreAtsFailure.Checked;
                systemOptions.IsRequestArmingConfirmationInCaseOfFailure = _requestArmingConfirmationInCaseOfFailure.Checked;
                systemOptions.IsAccessToAlarmAndFaultMemoryRequiresAuthorization = _accessToAlarmAndFaultMemoryRequiresAuthorization.Checked;
                systemOptions.IsAlarmsAndInputsInterlockingStatesAreNotDisplayed = _alarmsAndInputsInterlockingStatesAreNotDisplayed.Checked;
                systemOptions.IsTemporaryKeyboardLockAfterThreeAccessFailures = _temporaryKeyboardLockAfterThreeAccessFailures.Checked;
            }

            if (Support.UseDuressCode)
            {
                systemOptions.IsUseDuressCode = _useDuressCode.Checked;
            }

            if (Support.PartitionArmingModeInsteadInputsInterlockingStates)
            {
                systemOptions.IsShowPartitionArmingModeInsteadOfInputsInterlockingStates = _showPartitionArmingModeInsteadOfInputsInterlockingStates.Checked;
            }

            if (Support.PreventArming)
            {
                systemOptions.IsPreventArmingUsingWiredKeypadWhenInputsAreAlarmingOrSabotaged = _preventArmingUsingWiredKeypadWhenInputsAreAlarmingOrSabotaged.Checked;
            }

            if (Support.Locks)
            {
                systemOptions.IsPremisesLock = _isPremisesLock.Checked;
                systemOptions.IsDefaultsRestoralLock = _isDefaultsRestoralLock.Checked;
            }

            // The flag is true for any selection other than Sec0. The cast expects the selection
            // to be a TimeElement.
            systemOptions.IsAfterDisarmingDisableAlarmHistoryNotification = !((TimeElement)_alarmHistoryNotificationDisablingDelay.SelectedItem == TimeElement.Sec0);

            _memoryMapService.SetParam(config, systemOptions);

            if (Support.Locks)
            {
                // The communication parameters lock lives in its own parameter and is saved
                // separately from the system options.
                var communicationParametersLock = _memoryMapService.GetParam<CpxCommunicationParametersLock>(config);
                communicationParametersLock.IsLock = _isCommunicationParametersLock.Checked;
                _memoryMapService.SetParam(config, communicationParametersLock);
            }

            if (Support.AccessCodeLength)
            {
                // A length between 4 and 7 fits the byte this parameter takes.
                _memoryMapService.SetParam<CpxUserCodeLength>(config, (byte)_accessCodeLength.Value);
            }

            if (Support.AlarmHistoryNotificationDisabling)
            {
                // The delay is read in seconds and converted for storage. When Sec0 is selected,
                // the flag written above is false.
                var alarmHistoryNotificationDisablingDelay = _alarmHistoryNotificationDisablingDelay.SelectedValueInCustomValueType.Value;
                _memoryMapService.SetParam<CpxAlarmHistoryNotificationDisablingDelay>(config, (uint)Converters.SecondsToTenMiliseconds(alarmHistoryNotificationDisablingDelay));
            }

            _logger.Info($"{this} updated context");
        }
        #endregion
    }
}
