/*
 * Edits the device's SMS channel settings as list item models, loading them from the memory map
 * when a new configuration arrives and writing them back in UpdateContext. The constructor builds
 * the item tree and subscribes to messenger messages for loading, validation, search and clearing.
 * ViewAppearing then picks up the device's Sms channel object and sets which items are visible
 * from the device's channel list and SIM mode. Phone number edits are pushed straight into that
 * channel object through change actions, while the memory map is written only in UpdateContext and
 * ClearChannelFromMap. Every message handler except the clear one does nothing unless IsShown is
 * true.
 */
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.ConfigurationMessages;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.Monitoring;
using Application.Core.Services;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Utils;
using static Application.Core.Models.TimeValue;
using Application.Core.Models;
using Application.Core.Resources;
using Application.Core.DataContext;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class SmsModeTransmitterViewModel : BaseViewModel, IConnectionChannel, IContextUpdater
    {
        private GroupListItemModel _serverGroup = new GroupListItemModel
        {
            Text = Resource.Server,
        };

        private readonly HeaderListItemModel _primaryServerGroup = new HeaderListItemModel
        {
            Text = Resource.PrimaryServer,
        };

        private GroupListItemModel _connectionGroup = new GroupListItemModel
        {
            Text = Resource.Connection,
        };

        /// <summary>
        /// Primary number field; its value is mirrored into the channel object by the action set in
        /// AddActions and reaches the memory map only in UpdateContext.
        /// </summary>
        private readonly PhoneNumberListItemModel _primaryServerPhoneNumber = new PhoneNumberListItemModel(15)
        {
            Text = Resource.PhoneNumber,
            ErrorMessage = Resource.InvalidDataFormat
        };

        /// <summary>
        /// Added to the connection group only when the current context supports this setting; its 1
        /// to 100 range bounds the count written in UpdateContext.
        /// </summary>
        private readonly SliderListItemModel _smsModeAfterFailedConnectionAttempts = new SliderListItemModel
        {
            Text = Resource.SmsModeAfterFailedConnectionAttempts,
            Min = 1,
            Max = 100

        };

        /// <summary>
        /// The custom entry lets the user enter 1 to 65535 minutes, and CustomValueType min makes
        /// SelectedValueInCustomValueType come back in minutes, which UpdateContext converts as
        /// minutes.
        /// </summary>
        private readonly ComboBoxTimeItemModel _testEventsPeriod = new ComboBoxTimeItemModel
        {
            Text = Resource.TestEventsPeriod,
            ComboBoxItems = new List<object>
            {
                TimeElement.min10, TimeElement.min1, TimeElement.min5, TimeElement.min15, TimeElement.min20, TimeElement.min30, TimeElement.min60, TimeElement.min120, TimeElement.min180, TimeElement.min240, TimeElement.min360, TimeElement.min480, TimeElement.hour12, TimeElement.hour24, TimeElement.custom
            },
            CustomValueSelector = new NumericListItemModel
            {
                Text = Resource.Period,
                Min = 1,
                Max = 65535,
                Sufix = Resource.UnitMinuteSufix
            },
            CustomValueType = TimeType.min
        };

        private readonly CheckableListItemModel _isFastEventMode = new CheckableListItemModel
        {
            Text = Resource.FastEventMode,
         };

        private readonly HeaderListItemModel _backupServerGroup = new HeaderListItemModel
        {
            Text = Resource.BackupServer,
        };

        /// <summary>
        /// Hidden by default; ViewAppearing decides whether its header is shown.
        /// </summary>
        private readonly PhoneNumberListItemModel _backupServerPhoneNumber = new PhoneNumberListItemModel(15)
        {
            Text = Resource.PhoneNumber,
            ErrorMessage = Resource.InvalidDataFormat,
            IsVisible = false,
        };

        /// <summary>
        /// Channel object on the observed device that phone number edits are mirrored into; it is
        /// reassigned in ViewAppearing and UpdateContext.
        /// </summary>
        private SmsModeChannel _channel;

        private readonly IMemoryMapService _memoryMapService;
        private readonly IDataContext _context;

        public GroupListItemModel ServerGroup
        {
            get => _serverGroup;
            set => SetProperty(ref _serverGroup, value);
        }

        public GroupListItemModel ConnectionGroup
        {
            get => _connectionGroup;
            set => SetProperty(ref _connectionGroup, value);
        }

        /// <summary>
        /// Gates search, validation and UpdateContext; it is set from outside this class.
        /// </summary>
        public bool IsShown { get; set; } = false;
        /// <summary>
        /// Compared against ClearChannelFromMapMessage.ChannelsToClear to decide whether this
        /// screen clears its parameters.
        /// </summary>
        public ChannelType ChannelType => ChannelType.Sms;

        public SmsModeTransmitterViewModel(IMemoryMapService memoryMapService, IDataContext context)
        {
            _memoryMapService = memoryMapService;
            _context = context;

            Title = Resource.SmsMode;

            // Gives the change actions a non-null target until ViewAppearing replaces it with the
            // device's Sms channel.
            _channel = new SmsModeChannel();

            // Groups must be built after _context is assigned, because InitializeGroups reads the
            // support flag from it.
            InitializeGroups();
            AddActions();

            // Tokens are kept because the MvvmCross messenger drops a subscription once its token
            // is disposed or collected.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            _subscriptionTokens.Add(_messenger.Subscribe<ClearChannelFromMapMessage>(ClearChannelFromMap));
        }

        private void Search(SearchMessage message)
        {
            if (IsShown)
            {
                // One result group per screen, headed by the screen title; it is appended even
                // when neither group produced a match.
                var searchGroup = new SearchedElementsGroup
                {
                    Header = Title,
                };
                SearchAssistant.AddGroup(this, _serverGroup, searchGroup, message.SearchText);
                SearchAssistant.AddGroup(this, _connectionGroup, searchGroup, message.SearchText);
                message.SearchElementsGroups.Add(searchGroup);
            }
        }

        private void Validate(ValidateMessage message)
        {
            if (IsShown)
            {
                // The strict check is installed only for this validation pass and the emptyable
                // one is restored afterwards, so the rule used while editing stays unchanged.
                _primaryServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumber;
                _backupServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumber;
                ValidatorAssistant.AddIfWrong(message, _primaryServerPhoneNumber, Resource.SmsMode + " -> " + Resource.SimCardPinTemplate.Replace("{0}", "1"), this);
                ValidatorAssistant.AddIfWrong(message, _backupServerPhoneNumber, Resource.SmsMode + " -> " + Resource.SimCardPinTemplate.Replace("{0}", "2"), this);
                _primaryServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumberEmptyable;
                _backupServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumberEmptyable;
            }
        }

        public override void ViewAppearing()
        {
            // SingleOrDefault throws if the device has more than one Sms channel.
            _channel = (SmsModeChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Sms);
            // Fast event mode is shown only when the device has at least one channel of a type
            // other than Sms.
            var containsGprsChannel = _context.ObservableDevice.MonitoringChannels.Any(ch => ch.Type != ChannelType.Sms);

            _isFastEventMode.IsVisible = containsGprsChannel;

            var isDualSim = _context.ObservableDevice.IsDualSim;
            // True when a Gprs channel exists; both the backup header and the failed-attempts
            // slider depend on it.
            var containsSmsChannel = _context.ObservableDevice.MonitoringChannels.Any(e => e.Type == ChannelType.CellularNetwork);

            _backupServerGroup.IsVisible = isDualSim && containsSmsChannel;

            // On a dual-SIM device the headers get the SIM1 and SIM2 names; otherwise the
            // placeholder in each template is replaced with an empty string, since isDualSim is
            // false in that branch.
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

            // Shown only when the context supports the setting and a Gprs channel is present; the
            // item is in the list at all only if support was true at construction.
            _smsModeAfterFailedConnectionAttempts.IsVisible = _context.CurrentContext.Properties.Support.SmsModeAfterFailedConnectionAttempts && containsSmsChannel;
        }

        private void Initialize(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;

            // Reads the current configuration's values into the fields; the memory map is written
            // only later, in UpdateContext.
            _primaryServerPhoneNumber.Value = _memoryMapService.GetParam<TransmitterPrimaryServerPhoneNumber>(config).Value;
            _backupServerPhoneNumber.Value = _memoryMapService.GetParam<TransmitterBackupServerPhoneNumber>(config).Value;

            var generalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);
            _isFastEventMode.Checked = generalOptions.IsSendSMSImmediately;

            // The period is stored in ten-millisecond units and shown in minutes; a stored 0
            // selects the 10-minute entry instead of being loaded as a value.
            var periodTime = Converters.TenMilisecondsToMinutes(_memoryMapService.GetParam<TransmitterSmsTestPeriod>(config).Value);
            if (periodTime == 0)
            {
                _testEventsPeriod.SelectedItem = TimeElement.min10;
            }
            else
            {
                _testEventsPeriod.LoadValueFrom(periodTime);
            }

            // Same support flag as InitializeGroups, so the slider is loaded only when it is part
            // of the list.
            if (_context.CurrentContext.Properties.Support.SmsModeAfterFailedConnectionAttempts)
            {
                var param = _memoryMapService.GetParam<TransmitterSmsModeAfterFailedConnectionAttempts>(config);
                _smsModeAfterFailedConnectionAttempts.Value = param.Value;
            }
        }

        private void AddActions()
        {
            // The lambdas read _channel when invoked, not when created, so they follow later
            // reassignments of the field.
            _primaryServerPhoneNumber.ChangeStateAction = () => _channel.PrimaryServer.PhoneNumber = _primaryServerPhoneNumber.Value;
            _backupServerPhoneNumber.ChangeStateAction = () => _channel.BackupServer.PhoneNumber = _backupServerPhoneNumber.Value;
        }

        private void InitializeGroups()
        {
            _primaryServerGroup.Items = new List<ListItemModel> { _primaryServerPhoneNumber };
            _backupServerGroup.Items = new List<ListItemModel> { _backupServerPhoneNumber };

            ServerGroup.Items = new List<ListItemModel> { _primaryServerGroup, _backupServerGroup };
            ConnectionGroup.Items = new List<ListItemModel>
            {
                _testEventsPeriod, _isFastEventMode
            };

            if (_context.CurrentContext.Properties.Support.SmsModeAfterFailedConnectionAttempts)
            {
                ConnectionGroup.Items.Add(_smsModeAfterFailedConnectionAttempts);
            }
        }

        /// <summary>
        /// With validates false every phone number is written regardless of format; with true, a
        /// number that fails the strict check leaves both the memory map and the channel object
        /// unchanged for that server.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!IsShown)
            {
                return;
            }

            // Taken again from the observed device so the writes below reach its current Sms
            // channel object, while the memory map writes go to the config of the device passed
            // in.
            _channel = (SmsModeChannel)_context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Sms) ?? new SmsModeChannel();
            var config = device.Config;

            _primaryServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumber;
            _backupServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumber;

            // Without an Sms channel both numbers are written as empty strings, although the
            // fields keep what the user typed.
            var containsSmsChannel = _context.ObservableDevice.MonitoringChannels.Any(e => e.Type == ChannelType.Sms);
            var primaryServerNumber = (containsSmsChannel) ? _primaryServerPhoneNumber.Value : string.Empty;
            if (!validates || ValidatorAssistant.FieldValidates(_primaryServerPhoneNumber))
            {
                _memoryMapService.SetParam<TransmitterPrimaryServerPhoneNumber>(config, primaryServerNumber);
                _channel.PrimaryServer.PhoneNumber = primaryServerNumber;
            }

            var backupServerPhoneNumber = (containsSmsChannel) ? _backupServerPhoneNumber.Value : string.Empty;
            if (!validates || ValidatorAssistant.FieldValidates(_backupServerPhoneNumber))
            {
                // On a dual-SIM device with no Gprs channel the backup number is replaced by the
                // primary one; for example, primary 123 and backup 456 both end up as 123. The
                // copy uses primaryServerNumber even if the primary field failed validation above.
                if (_context.ObservableDevice.IsDualSim)
                {
                    if (_context.ObservableDevice.MonitoringChannels.All(e => e.Type != ChannelType.CellularNetwork))
                    {
                        backupServerPhoneNumber = primaryServerNumber;
                    }
                }

                _memoryMapService.SetParam<TransmitterBackupServerPhoneNumber>(config, backupServerPhoneNumber);
                _channel.BackupServer.PhoneNumber = backupServerPhoneNumber;
            }

            _primaryServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumberEmptyable;
            _backupServerPhoneNumber.ValueRegexAction = Functions.IsPhoneNumberEmptyable;

            // Read-modify-write, so only the immediate SMS flag changes and the other options in
            // this parameter keep their stored values.
            var globalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);
            globalOptions.IsSendSMSImmediately = _isFastEventMode.Checked;
            _memoryMapService.SetParam(config, globalOptions);

            // The selected period in minutes is converted back to ten-millisecond units, the
            // inverse of the conversion in Initialize.
            var testPeriod = Converters.MinutesToTenMiliseconds(_testEventsPeriod.SelectedValueInCustomValueType.Value);
            _memoryMapService.SetParam<TransmitterSmsTestPeriod>(config, testPeriod);

            if (_context.CurrentContext.Properties.Support.SmsModeAfterFailedConnectionAttempts)
            {
                _memoryMapService.SetParam<TransmitterSmsModeAfterFailedConnectionAttempts>(config, _smsModeAfterFailedConnectionAttempts.Value);
            }

            _logger.Info($"{this} updated context");
        }

        private void ClearChannelFromMap(ClearChannelFromMapMessage message)
        {
            // A null list counts as no match, so nothing is cleared.
            if (message.ChannelsToClear?.Contains(ChannelType) == true)
            {
                ClearChannelFromMap(message.Device);
            }
        }

        /// <summary>
        /// Runs whether or not the screen is shown; it resets priority and both numbers but leaves
        /// the test period, global options and failed-attempts count as they are.
        /// </summary>
        private void ClearChannelFromMap(IDevice device)
        {
            _memoryMapService.SetParam<TransmitterSmsPriority>(device.Config, 0);
            _memoryMapService.SetParam<TransmitterPrimaryServerPhoneNumber>(device.Config, string.Empty);
            _memoryMapService.SetParam<TransmitterBackupServerPhoneNumber>(device.Config, string.Empty);
        }
    }
}
