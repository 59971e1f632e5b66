using VALNOTEC.Config.Two.Core.Messages;
using Application.Core;
using Application.Core.DataContext;
using Application.Core.Domain;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using Application.Core.Utils;
using Application.Core.Resources;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    using Config = Application.Core.Domain.MemoryMap.Config;

    /// <summary>
    /// Phone line page. It maps the checkboxes and combos to transmitter parameters in the memory
    /// map, and hides options the connected device does not support.
    /// </summary>
    public class PhoneLineViewModel : BaseViewModel, IContextUpdater
    {
        GroupListItemModel _phoneLineSettingsGroup = new GroupListItemModel
        {
            Text = Resource.PhoneLineSettings
        };
        public GroupListItemModel PhoneLineSettingsGroup
        {
            get => _phoneLineSettingsGroup;
            set => SetProperty(ref _phoneLineSettingsGroup, value);
        }
        CheckableListItemModel _isUseExternalPhoneLine = new CheckableListItemModel
        {
            Text = Resource.UseExternalPhoneLine
        };
        CheckableListItemModel _isDisconnectExternalPhoneLine = new CheckableListItemModel
        {
            Text = Resource.DisconnectExternalPhoneLineWhenServerConnected
        };
        /// <summary>
        /// None is listed first and stands for a stored 0, meaning the report or check is disabled.
        /// </summary>
        ComboBoxTimeItemModel _minimalTimeOfExternalPhoneLineVoltageAbsence = new ComboBoxTimeItemModel
        {
            Text = Resource.MinimalTimeOfExternalPhoneLineVoltageAbsence,
            ComboBoxItems = new List<object> { TimeElement.None, TimeElement._110M, TimeElement._130M, TimeElement._140M, TimeElement._150M, TimeElement._160M, TimeElement._170M, TimeElement._180M, TimeElement._200M, TimeElement._220M, TimeElement._290M, TimeElement._300M, TimeElement._310M },
            CustomValueType = TimeValue.TimeType.Seconds
        };
        ComboBoxTimeItemModel _reportOffHookTimeLongerThan = new ComboBoxTimeItemModel
        {
            Text = Resource.ReportOffHookTimeLongerThan,
            ComboBoxItems = new List<object> { TimeElement.None, TimeElement._110M, TimeElement._130M, TimeElement._140M, TimeElement._150M, TimeElement._160M, TimeElement._170M, TimeElement._180M, TimeElement._200M, TimeElement._220M, TimeElement._290M, TimeElement._300M, TimeElement._310M },
            CustomValueType = TimeValue.TimeType.Seconds
        };
        ComboBoxTimeItemModel _reportWhenIntervalsBetweenDialledDigits = new ComboBoxTimeItemModel
        {
            Text = Resource.ReportWhenIntervalsBetweenDialledDigits,
            ComboBoxItems = new List<object> { TimeElement.None, TimeElement._110M, TimeElement._130M, TimeElement._140M, TimeElement._150M, TimeElement._160M, TimeElement._170M, TimeElement._180M, TimeElement._200M, TimeElement._220M, TimeElement._290M, TimeElement._300M, TimeElement._310M },
            CustomValueType = TimeValue.TimeType.Seconds
        };
        CheckableListItemModel _isGenerateDialtone = new CheckableListItemModel
        {
            Text = Resource.GenerateDialtone
        };
        NumericListItemModel _generateDialtone = new NumericListItemModel
        {
            Text = Resource.Frequency,
            Min = 1,
            Max = 2000,
            Sufix = Resource.Hz
        };
        /// <summary>
        /// This list has no None item, so off-hook detection always has a delay.
        /// </summary>
        ComboBoxTimeItemModel _detectOffHookAfter = new ComboBoxTimeItemModel
        {
            Text = Resource.DetectOffHookAfter,
            ComboBoxItems = new List<object> { TimeElement._10M, TimeElement._20M, TimeElement._30M, TimeElement._50M, TimeElement._90M, TimeElement._100M, TimeElement._110M, TimeElement._130M, TimeElement._140M, TimeElement._150M, TimeElement._160M, TimeElement._170M },
            CustomValueType = TimeValue.TimeType.Miliseconds
        };
        GroupListItemModel _dtmfPhoneNumbers = new GroupListItemModel
        {
            Text = Resource.DtmfPhoneNumbers
        };
        public GroupListItemModel DtmfPhoneNumbers
        {
            get => _dtmfPhoneNumbers;
            set => SetProperty(ref _dtmfPhoneNumbers, value);
        }
        CheckableListItemModel _isFirstDtmfPhoneNumber = new CheckableListItemModel
        {
            Text = Resource.FirstNumber
        };
        PhoneNumberListItemModel _firstDtmfPhoneNumber = new PhoneNumberListItemModel(15)
        {
            Text = Resource.PhoneNumber,
            ValueRegexAction = Functions.IsPhoneNumber
        };
        /// <summary>
        /// This list has no None item. A number is disabled through its checkbox, not through the
        /// delay.
        /// </summary>
        ComboBoxTimeItemModel _firstHandshakeDelay = new ComboBoxTimeItemModel
        {
            Text = Resource.HandshakeDelay,
            ComboBoxItems = new List<object> { TimeElement._30M, TimeElement._50M, TimeElement._90M, TimeElement._100M, TimeElement._110M, TimeElement._130M, TimeElement._140M, TimeElement._150M, TimeElement._160M, TimeElement._170M, TimeElement._190M },
            CustomValueType = TimeValue.TimeType.Miliseconds
        };
        ComboBoxListItemModel _firstProtocol = new ComboBoxListItemModel
        {
            Text = Resource.Protocol,
            ComboBoxItems = new List<object> { ProtocolType.ContactID, ProtocolType.SIA }
        };
        CheckableListItemModel _isFirstCrcChecking = new CheckableListItemModel
        {
            Text = Resource.CrcChecking
        };
        CheckableListItemModel _isFirstAllowSmsSending = new CheckableListItemModel
        {
            Text = Resource.AllowSmsSending
        };
        CheckableListItemModel _isFirstTransmitDataWhenExternalPhoneLineIsAvaliable = new CheckableListItemModel
        {
            Text = Resource.TransmitDataWhenExternalPhoneLineIsAvailable
        };
        CheckableListItemModel _isSecondDtmfPhoneNumber = new CheckableListItemModel
        {
            Text = Resource.SecondNumber
        };
        PhoneNumberListItemModel _secondDtmfPhoneNumber = new PhoneNumberListItemModel(15)
        {
            Text = Resource.PhoneNumber,
            ValueRegexAction = Functions.IsPhoneNumber
        };
        ComboBoxTimeItemModel _secondHandshakeDelay = new ComboBoxTimeItemModel
        {
            Text = Resource.HandshakeDelay,
            ComboBoxItems = new List<object> { TimeElement._30M, TimeElement._50M, TimeElement._90M, TimeElement._100M, TimeElement._110M, TimeElement._130M, TimeElement._140M, TimeElement._150M, TimeElement._160M, TimeElement._170M, TimeElement._190M },
            CustomValueType = TimeValue.TimeType.Miliseconds
        };
        ComboBoxListItemModel _secondProtocol = new ComboBoxListItemModel
        {
            Text = Resource.Protocol,
            ComboBoxItems = new List<object> { ProtocolType.ContactID, ProtocolType.SIA }
        };
        CheckableListItemModel _isSecondCrcChecking = new CheckableListItemModel
        {
            Text = Resource.CrcChecking
        };
        CheckableListItemModel _isSecondAllowSmsSending = new CheckableListItemModel
        {
            Text = Resource.AllowSmsSending
        };
        CheckableListItemModel _isSecondTransmitDataWhenExternalPhoneLineIsAvaliable = new CheckableListItemModel
        {
            Text = Resource.TransmitDataWhenExternalPhoneLineIsAvailable
        };
        CheckableListItemModel _enableNonVolatileEvents = new CheckableListItemModel
        {
            Text = Resource.EnableNonVolatileEventsPhoneLine
        };

        readonly IDataContext _context;
        readonly IMemoryMapService _memoryMapService;

        public override string Title => Resource.PhoneLine;

        public PhoneLineViewModel(IDataContext context, IMemoryMapService memoryMapService)
        {
            _context = context;
            _memoryMapService = memoryMapService;

            // The layout is built once, from the support flags present at construction.
            // NewConfigurationMessage reloads values only and never rebuilds the groups.
            InitializeGroups();
            AddActions();

            // Strong references keep these handlers alive without the view model being held
            // elsewhere. The tokens are kept so the subscriptions can be disposed later.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate, MvxReference.Strong));
        }

        void AddActions()
        {
            _firstProtocol.ChangeStateAction = () =>
            {
                // CRC checking is shown only for an enabled first number using Contact ID. This
                // runs when the protocol changes, not when the number checkbox changes.
                _isFirstCrcChecking.IsVisible = _isFirstDtmfPhoneNumber.Checked && (ProtocolType)_firstProtocol.SelectedItem == ProtocolType.ContactID;
            };
            _secondProtocol.ChangeStateAction = () =>
            {
                _isSecondCrcChecking.IsVisible = _isSecondDtmfPhoneNumber.Checked && (ProtocolType)_secondProtocol.SelectedItem == ProtocolType.ContactID;
            };
        }

        void Validate(ValidateMessage message)
        {
            // Both numbers report under the same page path, so a validation error does not say
            // which number it concerns.
            ValidatorAssistant.AddIfWrong(message, _firstDtmfPhoneNumber, Resource.PhoneLine + " -> " + Resource.DtmfPhoneNumbers, this);
            ValidatorAssistant.AddIfWrong(message, _secondDtmfPhoneNumber, Resource.PhoneLine + " -> " + Resource.DtmfPhoneNumbers, this);
        }

        #region Initialization
        void InitializeGroups()
        {
            _isGenerateDialtone.Items = new List<ListItemModel>
            {
                _generateDialtone
            };
            PhoneLineSettingsGroup.Items = new List<ListItemModel>
            {
                _reportOffHookTimeLongerThan,
                _reportWhenIntervalsBetweenDialledDigits,
                _isGenerateDialtone,
                _detectOffHookAfter
            };
            if(_context.CurrentContext.Properties.Support.PhoneLineNonVolatileEvents)
            {
                // This item is appended before the external-line items are prepended below. When
                // both are supported, the list order is external line items, the four common
                // items, then non-volatile events.
                PhoneLineSettingsGroup.Items.Add(_enableNonVolatileEvents);
            }
            if (_context.CurrentContext.Properties.Support.ExternalPhoneLine)
            {
                // Concat puts the external-line items in front of the existing ones, and ToList
                // builds a new list. Items must therefore be added to PhoneLineSettingsGroup.Items
                // before this point, not kept as references to the old list.
                PhoneLineSettingsGroup.Items = new List<ListItemModel>
                {
                    _isUseExternalPhoneLine,
                    _isDisconnectExternalPhoneLine,
                    _minimalTimeOfExternalPhoneLineVoltageAbsence
                }.Concat(PhoneLineSettingsGroup.Items).ToList();
            }
            
            // The items are added in display order. Optional items are removed or appended after
            // this list is built.
            _isFirstDtmfPhoneNumber.Items = new List<ListItemModel>
            {
                _firstDtmfPhoneNumber,
                _firstHandshakeDelay,
                _firstProtocol,
                _isFirstCrcChecking,
                _isFirstAllowSmsSending
            };
            if(!_context.CurrentContext.Properties.Support.SmsMode)
            {
                // The SMS option is dropped from the layout. Load and save also skip it when
                // SmsMode is off, so the UI and the memory map stay in step.
                _isFirstDtmfPhoneNumber.Items.Remove(_isFirstAllowSmsSending);
            }
            if (_context.CurrentContext.Properties.Support.ExternalPhoneLine)
            {
                _isFirstDtmfPhoneNumber.Items.Add(_isFirstTransmitDataWhenExternalPhoneLineIsAvaliable);
            }

            _isSecondDtmfPhoneNumber.Items = new List<ListItemModel>
            {
                _secondDtmfPhoneNumber,
                _secondHandshakeDelay,
                _secondProtocol,
                _isSecondCrcChecking,
                _isSecondAllowSmsSending
            };
            if (_context.CurrentContext.Properties.Support.NoSiaProtocol)
            {
                // The SiaDcs item is taken out of the shared combo lists before any configuration
                // is loaded. Both numbers then offer Contact ID only.
                _firstProtocol.ComboBoxItems.Remove(ProtocolType.SIA);
                _secondProtocol.ComboBoxItems.Remove(ProtocolType.SIA);
            }
            if (!_context.CurrentContext.Properties.Support.SmsMode)
            {
                _isSecondDtmfPhoneNumber.Items.Remove(_isSecondAllowSmsSending);
            }
            if (_context.CurrentContext.Properties.Support.ExternalPhoneLine)
            {
                _isSecondDtmfPhoneNumber.Items.Add(_isSecondTransmitDataWhenExternalPhoneLineIsAvaliable);
            }
            DtmfPhoneNumbers.Items = new List<ListItemModel>
            {
                _isFirstDtmfPhoneNumber,
                _isSecondDtmfPhoneNumber
            };            
        }
        #endregion
        #region Search
        void Search(SearchMessage message)
        {
            var result = new SearchedElementsGroup
            {
                Header = Title
            };
            SearchAssistant.AddGroup(this, _phoneLineSettingsGroup, result, message.SearchText);
            SearchAssistant.AddGroup(this, _dtmfPhoneNumbers, result, message.SearchText);
            // The group is added even when nothing on this page matched the search text.
            message.SearchElementsGroups.Add(result);
        }
        #endregion
        #region Set UI configuration
        void Initialize(NewConfigurationMessage obj)
        {
            // The message payload is not used. Values always come from the current context's
            // config.
            var config = _context.CurrentContext.Config;
            InitializePhoneLineSettings(config);
            InitializeDtmfPhoneNumbers(config);
        }
        #region Phone line settings
        void InitializePhoneLineSettings(Config config)
        {
            if (_context.CurrentContext.Properties.Support.ExternalPhoneLine)
            {
                var transmitterPhoneLineSettings = _memoryMapService.GetParam<TransmistterPhoneLineSettings>(config);
                _isUseExternalPhoneLine.Checked = transmitterPhoneLineSettings.IsUseExternalPhoneLine;
                _isDisconnectExternalPhoneLine.Checked = transmitterPhoneLineSettings.IsDisconnectExternalPhoneLine;
                // The non-volatile flag is read only when the device supports both the external
                // line and non-volatile events. Otherwise the checkbox keeps whatever state it had
                // before.
                if (_context.CurrentContext.Properties.Support.PhoneLineNonVolatileEvents)
                {
                    _enableNonVolatileEvents.Checked = transmitterPhoneLineSettings.EnableNonVolatileEvents;
                }

                // The device stores this time in 10 ms units, converted here to seconds. A stored
                // 0 means disabled and is shown as None, because LoadValueFrom has no matching
                // item for it.
                var transmitterMinimalTimeOfExternalPhoneLineVoltageAbsence = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<TransmitterMinimalTimeOfExternalPhoneLineVoltageAbsence>(config).Value);
                if (transmitterMinimalTimeOfExternalPhoneLineVoltageAbsence == 0)
                {
                    _minimalTimeOfExternalPhoneLineVoltageAbsence.SelectedItem = TimeElement.None;
                }
                else
                {
                    _minimalTimeOfExternalPhoneLineVoltageAbsence.LoadValueFrom(transmitterMinimalTimeOfExternalPhoneLineVoltageAbsence);
                }
            }
            // The same 0-as-None rule applies here as for the voltage-absence time.
            var transmitterReportOffHookTimeLongerThan = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<TransmitterReportOffHookTimeLongerThan>(config).Value);
            if (transmitterReportOffHookTimeLongerThan == 0)
            {
                _reportOffHookTimeLongerThan.SelectedItem = TimeElement.None;
            }
            else
            {
                _reportOffHookTimeLongerThan.LoadValueFrom(transmitterReportOffHookTimeLongerThan);
            }
            var transmitterReportWhenIntervalsBetweenDialledDigits = Converters.TenMilisecondsToSeconds(_memoryMapService.GetParam<TransmitterReportWhenIntervalsBetweenDialledDigits>(config).Value);
            if (transmitterReportWhenIntervalsBetweenDialledDigits == 0)
            {
                _reportWhenIntervalsBetweenDialledDigits.SelectedItem = TimeElement.None;
            }
            else
            {
                _reportWhenIntervalsBetweenDialledDigits.LoadValueFrom(transmitterReportWhenIntervalsBetweenDialledDigits);
            }

            // The stored value is a ushort; the frequency field's Max of 2000 fits in that range.
            var transmitterGenerateDialtone = _memoryMapService.GetParam<TransmitterGenerateDialtone>(config).Value;
            _isGenerateDialtone.Checked = transmitterGenerateDialtone != 0;
            // A stored 0 means no dial tone. The frequency field then shows the default, so
            // ticking the box later starts from a usable value rather than 0.
            _generateDialtone.Value = transmitterGenerateDialtone == 0 ? TransmitterGenerateDialtone.DefaultValue : transmitterGenerateDialtone;

            var detectOffHookAfter = _memoryMapService.GetParam<DetectOffHookAfter>(config).Value;
            // A stored 0 is never shown as such, because this list has no None item. It stands for
            // the default delay and pairs with the 100 ms to 0 mapping on save.
            if (detectOffHookAfter == 0)
            {
                detectOffHookAfter= DetectOffHookAfter.DefaultValue;
            }
            _detectOffHookAfter.LoadValueFrom(Converters.TenMilisecondsToMiliseconds(detectOffHookAfter));
        }
        #endregion
        #region DTMF phone numbers
        void InitializeDtmfPhoneNumbers(Config config)
        {
            var firstDtmfPhoneNumber = _memoryMapService.GetParam<FirstDtmfPhoneNumber>(config).Value;
            // An empty stored number is the only "disabled" marker. Save writes string.Empty for
            // an unchecked number, so the typed number is not kept on the device.
            _isFirstDtmfPhoneNumber.Checked = !string.IsNullOrEmpty(firstDtmfPhoneNumber);
            _firstDtmfPhoneNumber.Value = firstDtmfPhoneNumber;
            var secondDtmfPhoneNumber = _memoryMapService.GetParam<SecondDtmfPhoneNumber>(config).Value;
            _isSecondDtmfPhoneNumber.Checked = !string.IsNullOrEmpty(secondDtmfPhoneNumber);
            _secondDtmfPhoneNumber.Value = secondDtmfPhoneNumber;

            var firstHandshakeDelay = Converters.TenMilisecondsToMiliseconds(_memoryMapService.GetParam<TransmitterFirstHandshakeDelay>(config).Value);
            // A stored 0 is shown as the default delay. Save writes 0 for a disabled number, so
            // re-enabling that number starts from the default.
            firstHandshakeDelay = firstHandshakeDelay == 0 ? Converters.TenMilisecondsToMiliseconds(TransmitterFirstHandshakeDelay.DefaultValue) : firstHandshakeDelay;
            _firstHandshakeDelay.LoadValueFrom(firstHandshakeDelay);
            var secondHandshakeDelay = Converters.TenMilisecondsToMiliseconds(_memoryMapService.GetParam<TransmitterSecondHandshakeDelay>(config).Value);
            secondHandshakeDelay = secondHandshakeDelay == 0 ? Converters.TenMilisecondsToMiliseconds(TransmitterSecondHandshakeDelay.DefaultValue) : secondHandshakeDelay;
            _secondHandshakeDelay.LoadValueFrom(secondHandshakeDelay);

            _firstProtocol.SelectedItem = _memoryMapService.GetParam<TransmitterFirstDtmfProtocol>(config).Protocol;
            _secondProtocol.SelectedItem = _memoryMapService.GetParam<TransmitterSecondDtmfProtocol>(config).Protocol;

            var transmitterFirstDtmfPhoneNumberOptions = _memoryMapService.GetParam<TransmitterFirstDtmfPhoneNumberOptions>(config);
            _isFirstCrcChecking.Checked = transmitterFirstDtmfPhoneNumberOptions.IsCrcChecking;
            if (_context.CurrentContext.Properties.Support.SmsMode)
            {
                _isFirstAllowSmsSending.Checked = transmitterFirstDtmfPhoneNumberOptions.IsAllowSmsSending;
            }
            if (_context.CurrentContext.Properties.Support.ExternalPhoneLine)
            {
                _isFirstTransmitDataWhenExternalPhoneLineIsAvaliable.Checked = transmitterFirstDtmfPhoneNumberOptions.IsTransmitDataWhenExternalPhoneLineIsAvaliable;
            }

            var transmitterSecondDtmfPhoneNumberOptions = _memoryMapService.GetParam<TransmitterSecondDtmfPhoneNumberOptions>(config);
            _isSecondCrcChecking.Checked = transmitterSecondDtmfPhoneNumberOptions.IsCrcChecking;
            if (_context.CurrentContext.Properties.Support.SmsMode)
            {
                _isSecondAllowSmsSending.Checked = transmitterSecondDtmfPhoneNumberOptions.IsAllowSmsSending;
            }
            if (_context.CurrentContext.Properties.Support.ExternalPhoneLine)
            {
                _isSecondTransmitDataWhenExternalPhoneLineIsAvaliable.Checked = transmitterSecondDtmfPhoneNumberOptions.IsTransmitDataWhenExternalPhoneLineIsAvaliable;
            }
        }
        #endregion
        #endregion
        #region IContextUpdater implementation
        /// <summary>
        /// Values are written into the given device's config, while the support flags are still
        /// taken from _context.CurrentContext.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            // Phone line settings are written before the DTMF numbers. The two groups touch
            // separate parameters.
            var config = device.Config;
            UpdatePhoneLineSettings(config);
            UpdateDtmfPhoneNumbers(config);
        }
        #region Phone line settings
        void UpdatePhoneLineSettings(Config config)
        {
            if (_context.CurrentContext.Properties.Support.ExternalPhoneLine)
            {
                // The settings are read first and then changed. Fields this page leaves alone,
                // such as the non-volatile flag on devices without that support, keep the values
                // they had in the config.
                var transmitterPhoneLineSettings = _memoryMapService.GetParam<TransmistterPhoneLineSettings>(config);
                transmitterPhoneLineSettings.IsUseExternalPhoneLine = _isUseExternalPhoneLine.Checked;
                transmitterPhoneLineSettings.IsDisconnectExternalPhoneLine = _isDisconnectExternalPhoneLine.Checked;
                if (_context.CurrentContext.Properties.Support.PhoneLineNonVolatileEvents)
                {
                    transmitterPhoneLineSettings.EnableNonVolatileEvents = _enableNonVolatileEvents.Checked;
                }
                _memoryMapService.SetParam(config, transmitterPhoneLineSettings);
                var minimalTimeOfExternalPhoneLineVoltageAbsence = _minimalTimeOfExternalPhoneLineVoltageAbsence.SelectedValueInCustomValueType.Value;
                // Seconds go back to 10 ms units here. The None item is expected to give 0,
                // matching the load side.
                _memoryMapService.SetParam<TransmitterMinimalTimeOfExternalPhoneLineVoltageAbsence>(config, (uint)Converters.SecondsToTenMiliseconds(minimalTimeOfExternalPhoneLineVoltageAbsence));
            }
            var reportOffHookTimeLongerThan = _reportOffHookTimeLongerThan.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<TransmitterReportOffHookTimeLongerThan>(config, (uint)Converters.SecondsToTenMiliseconds(reportOffHookTimeLongerThan));
            var reportWhenIntervalsBetweenDialledDigits = _reportWhenIntervalsBetweenDialledDigits.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<TransmitterReportWhenIntervalsBetweenDialledDigits>(config, (uint)Converters.SecondsToTenMiliseconds(reportWhenIntervalsBetweenDialledDigits));
            // 0 is the "off" value. The frequency field's Min of 1 keeps a checked value from ever
            // being written as 0 and read back as unchecked.
            _memoryMapService.SetParam<TransmitterGenerateDialtone>(config, _isGenerateDialtone.Checked ? (ushort)_generateDialtone.Value : 0);
            var detectOffHookAfter = _detectOffHookAfter.SelectedValueInCustomValueType.Value;

            // The 100 ms item is written as 0. On load a stored 0 is replaced by
            // DetectOffHookAfter.DefaultValue, so this only round-trips if that default converts
            // to 100 ms. The check runs before the conversion to 10 ms units, so it compares
            // milliseconds; 50 ms, for example, is written as 5.
            if (detectOffHookAfter == 100)
            {
                detectOffHookAfter = 0;
            }
            _memoryMapService.SetParam<DetectOffHookAfter>(config, (uint)Converters.MilisecondsToTenMiliseconds(detectOffHookAfter));
        }
        #endregion
        #region DTMF phone numbers
        void UpdateDtmfPhoneNumbers(Config config)
        {
            _memoryMapService.SetParam<FirstDtmfPhoneNumber>(config, _isFirstDtmfPhoneNumber.Checked ? _firstDtmfPhoneNumber.Value : string.Empty);
            _memoryMapService.SetParam<SecondDtmfPhoneNumber>(config, _isSecondDtmfPhoneNumber.Checked ? _secondDtmfPhoneNumber.Value : string.Empty);

            // A disabled number always stores a delay of 0, whatever the combo shows.
            var firstHandshakeDelay = _isFirstDtmfPhoneNumber.Checked ? _firstHandshakeDelay.SelectedValueInCustomValueType.Value : 0;
            _memoryMapService.SetParam<TransmitterFirstHandshakeDelay>(config, (uint)Converters.MilisecondsToTenMiliseconds(firstHandshakeDelay));
            var secondHandshakeDelay = _isSecondDtmfPhoneNumber.Checked ? _secondHandshakeDelay.SelectedValueInCustomValueType.Value : 0;
            _memoryMapService.SetParam<TransmitterSecondHandshakeDelay>(config, (uint)Converters.MilisecondsToTenMiliseconds(secondHandshakeDelay));

            // Only Protocol is changed. Any other field of the parameter is written back as it was
            // read.
            var transmitterFirstDtmfProtocol = _memoryMapService.GetParam<TransmitterFirstDtmfProtocol>(config);
            // SelectedItem must hold a ProtocolType here. A null selection would throw on the
            // unboxing cast.
            transmitterFirstDtmfProtocol.Protocol = (ProtocolType)_firstProtocol.SelectedItem;
            _memoryMapService.SetParam(config, transmitterFirstDtmfProtocol);
            var transmitterSecondDtmfProtocol = _memoryMapService.GetParam<TransmitterSecondDtmfProtocol>(config);
            transmitterSecondDtmfProtocol.Protocol = (ProtocolType)_secondProtocol.SelectedItem;
            _memoryMapService.SetParam(config, transmitterSecondDtmfProtocol);

            // The same read-modify-write is used here. The SMS and external-line flags are only
            // overwritten when the device supports them, so on other devices their stored bits
            // pass through unchanged.
            var transmitterFirstDtmfPhoneNumberOptions = _memoryMapService.GetParam<TransmitterFirstDtmfPhoneNumberOptions>(config);
            transmitterFirstDtmfPhoneNumberOptions.IsCrcChecking = _isFirstCrcChecking.Checked;
            if (_context.CurrentContext.Properties.Support.SmsMode)
            {
                transmitterFirstDtmfPhoneNumberOptions.IsAllowSmsSending = _isFirstAllowSmsSending.Checked;
            }
            if (_context.CurrentContext.Properties.Support.ExternalPhoneLine)
            {
                transmitterFirstDtmfPhoneNumberOptions.IsTransmitDataWhenExternalPhoneLineIsAvaliable = _isFirstTransmitDataWhenExternalPhoneLineIsAvaliable.Checked;
            }
            _memoryMapService.SetParam(config, transmitterFirstDtmfPhoneNumberOptions);

            var transmitterSecondDtmfPhoneNumberOptions = _memoryMapService.GetParam<TransmitterSecondDtmfPhoneNumberOptions>(config);
            transmitterSecondDtmfPhoneNumberOptions.IsCrcChecking = _isSecondCrcChecking.Checked;
            if (_context.CurrentContext.Properties.Support.SmsMode)
            {
                transmitterSecondDtmfPhoneNumberOptions.IsAllowSmsSending = _isSecondAllowSmsSending.Checked;
            }
            if (_context.CurrentContext.Properties.Support.ExternalPhoneLine)
            {
                transmitterSecondDtmfPhoneNumberOptions.IsTransmitDataWhenExternalPhoneLineIsAvaliable = _isSecondTransmitDataWhenExternalPhoneLineIsAvaliable.Checked;
            }
            _memoryMapService.SetParam(config, transmitterSecondDtmfPhoneNumberOptions);
        }
        #endregion
        #endregion
    }
}
