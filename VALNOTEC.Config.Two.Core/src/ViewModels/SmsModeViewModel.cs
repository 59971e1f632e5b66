/*
 * Keeps the SMS reporting screen in step with the device configuration. The constructor builds the
 * list items and subscribes to messenger messages. A new configuration loads values from the
 * memory map into the items. Validate and search messages report on the items only while IsShown
 * is true. A clear-channel message blanks the SMS parameters. ViewAppearing fetches the live SMS
 * channel and sets which items are visible from the device's channels and dual-SIM flag.
 * UpdateContext writes the items back into both the memory map and that channel object, so it
 * repeats the same channel lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Monitoring;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Messages;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.Services;
using MvvmCross.Plugin.Messenger;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Models;
using Application.Core.Utils;
using Application.Core.MvvmApp.Utils;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Messages.ConfigurationMessages;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Exposes ChannelType for IConnectionChannel and UpdateContext for IContextUpdater. Phone
    /// numbers are kept in two places, the memory map and the SmsModeChannel object, and both are
    /// written together.
    /// </summary>
    public class SmsModeViewModel : Application.Core.MvvmApp.ViewModels.BaseViewModel, IConnectionChannel, IContextUpdater
    {
        private GroupListItemModel _serverGroup;
        public GroupListItemModel ServerGroup
        {
            get
            {
                return _serverGroup;
            }
            set
            {
                SetProperty(ref _serverGroup, value);
            }
        }

        private GroupListItemModel _connectionGroup;
        public GroupListItemModel ConnectionGroup
        {
            get
            {
                return _connectionGroup;
            }
            set
            {
                SetProperty(ref _connectionGroup, value);
            }
        }

        /// <summary>
        /// Gates Search, Validate and UpdateContext; while it is false they do nothing. Nothing in
        /// this class sets it.
        /// </summary>
        public bool IsShown { get; set; } = false;

        public ChannelType ChannelType => ChannelType.Sms;

        private readonly HeaderListItemModel _primaryServerGroup;
        private readonly PhoneNumberListItemModel _primaryServerPhoneNumber;
        private readonly HeaderListItemModel _backupServerGroup;
        private readonly PhoneNumberListItemModel _backupServerPhoneNumber;
        private readonly SliderListItemModel _smsModeAfterFailedConnectionAttempts;
        private readonly ComboBoxTimeItemModel _testEventsPeriod;
        private readonly CheckableListItemModel _isFastEventMode;

        /// <summary>
        /// Replaced in ViewAppearing and UpdateContext with the device's SMS channel. The
        /// phone-number change actions always write into whichever instance is current.
        /// SingleOrDefault throws if the device lists more than one SMS channel.
        /// </summary>
        private SmsModeChannel _channel;

        private readonly IMemoryMapService _memoryMapService;

        private readonly Application.Core.DataContext.IDataContext _context;

        public SmsModeViewModel(IMemoryMapService memoryMapService, Application.Core.DataContext.IDataContext context)
        {
            _serverGroup = new GroupListItemModel()
            {
                Text = Resource.Server
            };
            _connectionGroup = new GroupListItemModel()
            {
                Text = Resource.Connection
            };
            _primaryServerGroup = new HeaderListItemModel()
            {
                Text = Resource.PrimaryServer
            };
            _primaryServerPhoneNumber = new PhoneNumberListItemModel(15)
            {
                Text = Resource.PhoneNumber,
                ErrorMessage = Resource.InvalidDataFormat
            };
            _backupServerGroup = new HeaderListItemModel()
            {
                Text = Resource.BackupServer
            };
            // Starts hidden at item level, while ViewAppearing separately controls the visibility
            // of the enclosing backup group.
            _backupServerPhoneNumber = new PhoneNumberListItemModel(15)
            {
                Text = Resource.PhoneNumber,
                ErrorMessage = Resource.InvalidDataFormat,
                IsVisible = false
            };
            // Accepts 1 to 100. InitializeGroups adds it to the connection group only when the
            // context supports this setting.
            _smsModeAfterFailedConnectionAttempts = new SliderListItemModel()
            {
                Text = Resource.SmsModeAfterFailedConnectionAttempts,
                Min = 1,
                Max = 100
            };
            // The first entry, TimeElement cast from -254, is what Initialize selects when the
            // stored test period is zero. Custom opens CustomValueSelector, which takes 1 to 65535
            // minutes.
            _testEventsPeriod = new ComboBoxTimeItemModel()
            {
                Text = Resource.TestEventsPeriod,
                ComboBoxItems = new List<object>()
                {
                    (TimeElement)(-254), //Vypnuto
                    TimeElement.s30, //30s
                    TimeElement.s45, //45s
                    TimeElement.min,
                    TimeElement.min5,
                    TimeElement.min10,
                    TimeElement.min15,
                    TimeElement.min30,
                    TimeElement.min45,
                    TimeElement.h,
                    TimeElement.h2,
                    TimeElement.h4,
                    TimeElement.h6,
                    TimeElement.h12,
                    TimeElement.Custom
                },
                CustomValueSelector = new NumericListItemModel()
                {
                    Text = Resource.Period,
                    Min = 1,
                    Max = 65535,
                    Sufix = Resource.UnitMinuteSufix
                },
                CustomValueType = TimeValue.TimeType.Minute
            };
            _isFastEventMode = new CheckableListItemModel()
            {
                Text = Resource.FastEventMode
            };

            _memoryMapService = memoryMapService;

            _context = context;

            Title = Resource.SmsMode;

            _channel = new SmsModeChannel();

            // The groups are filled once, here. Whether the slider belongs to ConnectionGroup is
            // fixed from the support flag at construction; ViewAppearing later only toggles its
            // visibility.
            InitializeGroups();
            AddActions();

            // Strong references keep these handlers alive inside the messenger. The tokens are
            // held in _subscriptionTokens.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<ClearChannelFromMapMessage>(ClearChannelFromMap, MvxReference.Strong));
        }

        /// <summary>
        /// Builds one result group headed by the screen title from matches in both top-level
        /// groups, and adds it only while the screen is shown.
        /// </summary>
        private void Search(SearchMessage message)
        {
            if (IsShown)
            {
                var group = new SearchedElementsGroup()
                {
                    Header = Title
                };
                SearchAssistant.AddGroup(this, _serverGroup, group, message.SearchText);
                SearchAssistant.AddGroup(this, _connectionGroup, group, message.SearchText);

                message.SearchElementsGroups.Add(group);
            }
        }

        /// <summary>
        /// Swaps both numbers to the IsPhoneNumber check for this pass and records each failing
        /// field. The labels are built from SimCardPinTemplate with "1" for primary and "2" for
        /// backup. It then restores IsPhoneNumberEmptyable.
        /// </summary>
        private void Validate(ValidateMessage message)
        {
            if (IsShown)
            {
                _primaryServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumber;
                _backupServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumber;
                ValidatorAssistant.AddIfWrong(message, _primaryServerPhoneNumber, $"{Resource.SmsMode} -> {Resource.SimCardPinTemplate.Replace("{0}", "1")}", this);
                ValidatorAssistant.AddIfWrong(message, _backupServerPhoneNumber, $"{Resource.SmsMode} -> {Resource.SimCardPinTemplate.Replace("{0}", "2")}", this);
                _primaryServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumberEmptyable;
                _backupServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumberEmptyable;
            }
        }

        public override void ViewAppearing()
        {
            // Must run before the user edits a number, because the change actions in AddActions
            // write into this channel object.
            _channel = (SmsModeChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Sms) ?? new SmsModeChannel();
            // Fast event mode is offered only when the device has at least one channel besides
            // SMS.
            bool containsAnyAdditionalChannel = _context.ObservableDevice.MonitoringChannels.Any(ch => ch.Type != ChannelType.Sms);
            _isFastEventMode.IsVisible = containsAnyAdditionalChannel;
            bool isDualSim = _context.ObservableDevice.IsDualSim;
            bool containsGPRS = _context.ObservableDevice.MonitoringChannels.Any(e => e.Type == ChannelType.CellularNetwork);
            // The backup group is shown only for dual SIM with GPRS. For dual SIM without GPRS,
            // UpdateContext copies the primary number into the backup slot instead.
            _backupServerGroup.IsVisible = isDualSim && containsGPRS;
            // With dual SIM, the groups are labelled SIM1 and SIM2 through SIMServerTemplate.
            // Otherwise the primary and backup templates get an empty placeholder.
            if (isDualSim)
            {
                _primaryServerGroup.Text = Resource.SIMServerTemplate.Replace("{0}", isDualSim ? Resource.SIM1 : string.Empty);
                _backupServerGroup.Text = Resource.SIMServerTemplate.Replace("{0}", isDualSim ? Resource.SIM2 : string.Empty);
            }
            else
            {
                _primaryServerGroup.Text = Resource.PrimaryServerTemplate.Replace("{0}", isDualSim ? $"({Resource.SIM1})" : string.Empty);
                _backupServerGroup.Text = Resource.BackupServerTemplate.Replace("{0}", isDualSim ? $"({Resource.SIM1})" : string.Empty);
            }
            // Needs both the context support flag and a GPRS channel, matching the attempts
            // setting that only UpdateContext writes when supported.
            _smsModeAfterFailedConnectionAttempts.IsVisible = _context.CurrentContext.Properties.Support.SmsModeAfterFailedConnectionAttempts && containsGPRS;
        }

        /// <summary>
        /// Reads from _context.CurrentContext.Config rather than from the message, so the context
        /// must already hold the new configuration when the message arrives.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;

            _primaryServerPhoneNumber.Value = _memoryMapService.GetParam<CpxPrimaryServerPhoneNumber>(config).Value;
            _backupServerPhoneNumber.Value = _memoryMapService.GetParam<CpxBackupServerPhoneNumber>(config).Value;

            var globalOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);
            _isFastEventMode.Checked = globalOptions.IsSendSMSImmediately;

            // The stored period is converted with Converters.TenMilisecondsToMinutes. Exactly zero
            // selects the first combo entry; any other value goes to LoadValueFrom.
            var testEventsPeriod = Converters.TenMilisecondsToMinutes(_memoryMapService.GetParam<CpxSmsTestPeriod>(config).Value);
            if (testEventsPeriod == 0d)
            {
                _testEventsPeriod.SelectedItem = (TimeElement)(-254);
            }
            else
            {
                _testEventsPeriod.LoadValueFrom(testEventsPeriod);
            }

            // When unsupported, this is skipped and the slider keeps whatever value it had before.
            if (_context.CurrentContext.Properties.Support.SmsModeAfterFailedConnectionAttempts)
            {
                var unsuccessfulAttemptsParam = _memoryMapService.GetParam<CpxSmsModeAfterUnsuccessulgAttempts>(config);
                _smsModeAfterFailedConnectionAttempts.Value = unsuccessfulAttemptsParam.Value;
            }
        }

        /// <summary>
        /// Pushes edits straight into _channel, so the channel object follows the user's typing
        /// before UpdateContext writes the memory map.
        /// </summary>
        private void AddActions()
        {

            _primaryServerPhoneNumber.ChangeStateAction = () =>
            {
                _channel.PrimaryServer.PhoneNumber = _primaryServerPhoneNumber.Value;
            };
            _backupServerPhoneNumber.ChangeStateAction = () =>
            {
                _channel.BackupServer.PhoneNumber = _backupServerPhoneNumber.Value;
            };
        }

        private void InitializeGroups()
        {
            _primaryServerGroup.Items = new List<ListItemModel>() { _primaryServerPhoneNumber };
            _backupServerGroup.Items = new List<ListItemModel>() { _backupServerPhoneNumber };
            ServerGroup.Items = new List<ListItemModel>() { _primaryServerGroup, _backupServerGroup };

            ConnectionGroup.Items = new List<ListItemModel>() { _testEventsPeriod, _isFastEventMode };
            if (_context.CurrentContext.Properties.Support.SmsModeAfterFailedConnectionAttempts) ConnectionGroup.Items.Add(_smsModeAfterFailedConnectionAttempts);
        }

        /// <summary>
        /// Returns without writing when the screen is not shown. Passing validates as false writes
        /// the numbers even if they fail validation. If a number fails while validates is true,
        /// neither the map nor the channel gets that number, but the remaining settings are still
        /// written.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!IsShown) return;

            _channel = (SmsModeChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Sms) ?? new SmsModeChannel();
            var config = device.Config;

            // Uses the same temporary swap to IsPhoneNumber as Validate, so the FieldValidates
            // calls below judge the numbers by that check.
            _primaryServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumber;
            _backupServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumber;

            // With no SMS channel on the device, both number slots are written as empty strings
            // whatever the fields hold.
            bool containsSmsChannel = _context.ObservableDevice.MonitoringChannels.Any(e => e.Type == ChannelType.Sms);
            var val = containsSmsChannel ? _primaryServerPhoneNumber.Value : string.Empty;
            if (!validates || ValidatorAssistant.FieldValidates(_primaryServerPhoneNumber))
            {
                _memoryMapService.SetParam<CpxPrimaryServerPhoneNumber>(config, val);
                _channel.PrimaryServer.PhoneNumber = val;
            }
            val = containsSmsChannel ? _backupServerPhoneNumber.Value : string.Empty;
            if (!validates || ValidatorAssistant.FieldValidates(_backupServerPhoneNumber))
            {
                // With dual SIM and no GPRS channel, the backup slot receives the primary number.
                // For example, primary P and backup B are stored as P and P. This only happens
                // when the backup field itself validates.
                if (_context.ObservableDevice.IsDualSim && _context.ObservableDevice.MonitoringChannels.All(e => e.Type != ChannelType.CellularNetwork))
                {
                    val = containsSmsChannel ? _primaryServerPhoneNumber.Value : string.Empty;
                }
                _memoryMapService.SetParam<CpxBackupServerPhoneNumber>(config, val);
                _channel.BackupServer.PhoneNumber = val;
            }

            _primaryServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumberEmptyable;
            _backupServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumberEmptyable;

            // Read-modify-write, so other flags in the global options keep their stored values and
            // only the immediate-SMS flag changes.
            var globalOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);
            globalOptions.IsSendSMSImmediately = _isFastEventMode.Checked;
            _memoryMapService.SetParam(config, globalOptions);

            // Takes the selection as minutes and converts it with MinutesToTenMiliseconds, the
            // inverse of the conversion used in Initialize.
            var minutes = _testEventsPeriod.SelectedValueInCustomValueType.Value;
            var testEventsPeriod = Converters.MinutesToTenMiliseconds(minutes);
            _memoryMapService.SetParam<CpxSmsTestPeriod>(config, testEventsPeriod);

            // Guarded by the same support flag as Initialize, so an unsupported device's attempts
            // parameter is never touched.
            if (_context.CurrentContext.Properties.Support.SmsModeAfterFailedConnectionAttempts)
            {
                _memoryMapService.SetParam<CpxSmsModeAfterUnsuccessulgAttempts>(config, _smsModeAfterFailedConnectionAttempts.Value);
            }

            _logger.Info($"{this} updated context");
        }

        private void ClearChannelFromMap(ClearChannelFromMapMessage message)
        {
            // A null ChannelsToClear list yields null, and GetValueOrDefault turns that into
            // false, so nothing is cleared.
            if ((message.ChannelsToClear?.Contains(ChannelType)).GetValueOrDefault())
            {
                ClearChannelFromMap(message.Device);
            }
        }

        /// <summary>
        /// Zeroes the SMS priority and empties both numbers. The test period, fast mode and
        /// attempts parameters keep their stored values, and the SmsModeChannel object is not
        /// changed.
        /// </summary>
        private void ClearChannelFromMap(IDevice device)
        {
            _memoryMapService.SetParam<CpxSmsPriority>(device.Config, 0);
            _memoryMapService.SetParam<CpxPrimaryServerPhoneNumber>(device.Config, string.Empty);
            _memoryMapService.SetParam<CpxBackupServerPhoneNumber>(device.Config, string.Empty);
        }
    }
}
