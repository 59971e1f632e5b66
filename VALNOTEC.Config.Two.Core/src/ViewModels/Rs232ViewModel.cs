using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using static Application.Core.Domain.MemoryMap.TransmitterRs232FlowControl;
using static Application.Core.Domain.MemoryMap.TransmitterRs232Parity;
using static Application.Core.Models.TimeValue;
using Resource = Application.Core.Resources.Resource;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    using Config = Application.Core.Domain.MemoryMap.Config;

    /// <summary>
    /// RS232 view model.
    /// </summary>
    public class Rs232ViewModel : BaseViewModel, IContextUpdater
    {
        /// <summary>
        /// Serial port settings.
        /// </summary>
        private GroupListItemModel _serialPortSettingsGroup;

        /// <summary>
        /// Active.
        /// </summary>
        private readonly CheckableListItemModel _isActive;

        /// <summary>
        /// Baud rate.
        /// </summary>
        private readonly ComboBoxListItemModel _baudRate;

        /// <summary>
        /// Parity.
        /// </summary>
        private readonly ComboBoxListItemModel _parity;

        /// <summary>
        /// Stop bits.
        /// </summary>
        private readonly ComboBoxListItemModel _stopBits;

        /// <summary>
        /// Flow control.
        /// </summary>
        private readonly ComboBoxListItemModel _flowControl;

        /// <summary>
        /// Buffer flushing.
        /// </summary>
        private GroupListItemModel _bufferFlushingGroup;

        /// <summary>
        /// After receiving ASCII character.
        /// </summary>
        private readonly ComboBoxListItemModel _afterReceivingAsciiCharacter;

        /// <summary>
        /// After time.
        /// </summary>
        private readonly ComboBoxTimeItemModel _afterTime;

        /// <summary>
        /// After receiving number of characters.
        /// </summary>
        private readonly NumericListItemModel _afterReceivingNumberOfCharacters;

        /// <summary>
        /// Port settings.
        /// </summary>
        private GroupListItemModel _advancedPortSettingsGroup;

        /// <summary>
        /// Disable data receiving.
        /// </summary>
        private readonly CheckableListItemModel _isDisableDataReceiving;

        /// <summary>
        /// Disable data sending.
        /// </summary>
        private readonly CheckableListItemModel _isDisableDataSending;

        /// <summary>
        /// Half-duplex mode.
        /// </summary>
        private readonly CheckableListItemModel _isHalfDuplexMode;

        /// <summary>
        /// Check tests sent by the device connected to the port.
        /// </summary>
        private readonly CheckableListItemModel _isCheckTestsSendByDeviceConnectedToThePort;

        /// <summary>
        /// Test message.
        /// </summary>
        private readonly TextListItemModel _testMessage;

        /// <summary>
        /// Test presence every.
        /// </summary>
        private readonly ComboBoxTimeItemModel _testPresenceEvery;

        /// <summary>
        /// Retransmit test message to the server.
        /// </summary>
        private readonly CheckableListItemModel _isRetransmitTestMessageToTheServer;

        /// <summary>
        /// Memory map service.
        /// </summary>
        private readonly IMemoryMapService _memoryMapService;

        /// <summary>
        /// Context.
        /// </summary>
        private readonly IDataContext _context;

        /// <summary>
        /// Serial port settings.
        /// </summary>
        public GroupListItemModel SerialPortSettingsGroup
        {
            get => _serialPortSettingsGroup;
            set => SetProperty(ref _serialPortSettingsGroup, value);
        }

        /// <summary>
        /// Is active.
        /// </summary>
        public bool IsActive => _isActive.Checked;

        /// <summary>
        /// Buffer flushing.
        /// </summary>
        public GroupListItemModel BufferFlushingGroup
        {
            get => _bufferFlushingGroup;
            set => SetProperty(ref _bufferFlushingGroup, value);
        }

        /// <summary>
        /// Port settings.
        /// </summary>
        public GroupListItemModel AdvancedPortSettingsGroup
        {
            get => _advancedPortSettingsGroup;
            set => SetProperty(ref _advancedPortSettingsGroup, value);
        }

        /// <summary>
        /// Title.
        /// </summary>
        public override string Title => Resource.Rs232;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="memoryMapService">Memory map service.</param>
        /// <param name="context">Context.</param>
        public Rs232ViewModel(IMemoryMapService memoryMapService, IDataContext context)
        {
            // The constructor only builds the items. Values come from the device config when a
            // NewConfigurationMessage arrives and are written back in UpdateContext.
            _serialPortSettingsGroup = new GroupListItemModel
            {
                Text = Resource.SerialPortSettings
            };

            _isActive = new CheckableListItemModel
            {
                Text = Resource.Active2
            };

            _baudRate = new ComboBoxListItemModel
            {
                Text = Resource.BaudRate,
                ComboBoxItems = new List<object>
                {
                    1200,
                    2400,
                    4800,
                    9600,
                    19200,
                    38400,
                    57600,
                    115200
                },
                IsVisible = false
            };

            _parity = new ComboBoxListItemModel
            {
                Text = Resource.Parity,
                ComboBoxItems = Enum.GetValues(typeof(ParityType))
                    .Cast<object>()
                    .ToList(),
                IsVisible = false
            };

            _stopBits = new ComboBoxListItemModel
            {
                Text = Resource.StopBits,
                ComboBoxItems = new List<object>
                {
                    (byte)1,
                    (byte)2
                },
                IsVisible = false
            };

            _flowControl = new ComboBoxListItemModel
            {
                Text = Resource.FlowControl,
                ComboBoxItems = Enum.GetValues(typeof(FlowControlType))
                    .Cast<object>()
                    .ToList(),
                IsVisible = false
            };

            _bufferFlushingGroup = new GroupListItemModel
            {
                Text = Resource.BufferFlushing
            };

            _afterReceivingAsciiCharacter = new ComboBoxListItemModel
            {
                Text = Resource.AfterReceivingAsciiCharacter
            };

            _afterTime = new ComboBoxTimeItemModel
            {
                Text = Resource.AfterTime,
                ComboBoxItems = new List<object>
                {
                    TimeElement.Frame,
                    TimeElement.TwoFrames,
                    TimeElement.TreeFrames,
                    TimeElement.FourFrames,
                    TimeElement.FiveFrames,
                    TimeElement.SixFrames,
                    TimeElement.Oscilloscopes,
                    TimeElement.ElevenOscilloscopes,
                    TimeElement.Milisecond,
                    TimeElement.TenMiliseconds,
                    TimeElement.Second,
                    TimeElement.ThirtySeconds,
                    TimeElement.Minute,
                    TimeElement.FiveMinutes
                },
                CustomValueType = TimeType.Seconds
            };

            // The flush count is kept between 1 and 255 and written as a uint.
            _afterReceivingNumberOfCharacters = new NumericListItemModel
            {
                Text = Resource.AfterReceivingNumberOfCharacters,
                Min = 1,
                Max = 255
            };

            _advancedPortSettingsGroup = new GroupListItemModel
            {
                Text = Resource.PortSettings
            };

            _isDisableDataReceiving = new CheckableListItemModel
            {
                Text = Resource.DisableDataReceiving
            };

            _isDisableDataSending = new CheckableListItemModel
            {
                Text = Resource.DisableDataSending
            };

            _isHalfDuplexMode = new CheckableListItemModel
            {
                Text = Resource.HalfDuplexMode
            };

            _isCheckTestsSendByDeviceConnectedToThePort = new CheckableListItemModel
            {
                Text = Resource.CheckTestsSendByDeviceConnectedToThePort
            };

            _testMessage = new TextListItemModel(31)
            {
                Text = Resource.TestMessage,
                IsVisible = false,
                Hint = Resource.EnterTestMessage
            };

            _testPresenceEvery = new ComboBoxTimeItemModel
            {
                Text = Resource.TestPresenceEvery,
                ComboBoxItems = new List<object>
                {
                    TimeElement.Frame,
                    TimeElement.TwoFrames,
                    TimeElement.TreeFrames,
                    TimeElement.FourFrames,
                    TimeElement.FiveFrames,
                    TimeElement.SixFrames,
                    TimeElement.Oscilloscopes,
                    TimeElement.ElevenOscilloscopes,
                    TimeElement.Milisecond,
                    TimeElement.TenMiliseconds,
                    TimeElement.Second,
                    TimeElement.ThirtySeconds,
                    TimeElement.Minute,
                    TimeElement.FiveMinutes
                },
                IsVisible = false,
                CustomValueType = TimeType.Seconds
            };

            _isRetransmitTestMessageToTheServer = new CheckableListItemModel
            {
                Text = Resource.RetransmitTestMessageToTheServer,
                IsVisible = false
            };

            _memoryMapService = memoryMapService;
            _context = context;

            // Order matters. The ASCII list must exist before the groups reference the item, and
            // every item must be built before the actions and message handlers can touch them.
            InitializeControls();
            InitializeGroups();
            AddActions();

            // Initialize runs on every NewConfigurationMessage, so each new config overwrites all
            // values shown.
            _subscriptionTokens.Add(_messenger.Subscribe<Messages.NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
        }

        /// <summary>
        /// Initialize controls.
        /// </summary>
        private void InitializeControls()
        {
            _afterReceivingAsciiCharacter.ComboBoxItems = new List<object>(Functions.GetAllAsciiCharacters());
            _afterReceivingAsciiCharacter.ComboBoxItems.Add(Resource.None);
        }

        /// <summary>
        /// Initialize groups.
        /// </summary>
        private void InitializeGroups()
        {
            SerialPortSettingsGroup.Items = new List<ListItemModel>
            {
                _isActive,
                _baudRate,
                _parity,
                _stopBits,
                _flowControl,
            };

            BufferFlushingGroup.Items = new List<ListItemModel>
            {
                _afterReceivingAsciiCharacter,
                _afterTime,
                _afterReceivingNumberOfCharacters
            };

            // The test options are children of the check item rather than of a group, so they are
            // shown and searched under it.
            _isCheckTestsSendByDeviceConnectedToThePort.Items = new List<ListItemModel>
            {
                _testMessage,
                _testPresenceEvery,
                _isRetransmitTestMessageToTheServer
            };

            AdvancedPortSettingsGroup.Items = new List<ListItemModel>
            {
                _isDisableDataReceiving,
                _isDisableDataSending,
                _isHalfDuplexMode,
                _isCheckTestsSendByDeviceConnectedToThePort
            };
        }

        /// <summary>
        /// Add actions.
        /// </summary>
        private void AddActions()
        {
            _isActive.ChangeStateAction = () =>
            {
                // The port parameters are visible only while the port is active. They start hidden
                // in the constructor.
                _baudRate.IsVisible = IsActive;
                _parity.IsVisible = IsActive;
                _stopBits.IsVisible = IsActive;
                _flowControl.IsVisible = IsActive;

                // IsActive is computed from the check item and has no setter, so bindings must be
                // told it changed.
                RaisePropertyChanged(() => IsActive);
            };
        }

        /// <summary>
        /// Search.
        /// </summary>
        /// <param name="message">Message.</param>
        private void Search(SearchMessage message)
        {
            var group = new SearchedElementsGroup
            {
                Header = Title
            };

            SearchAssistant.AddGroup(this, _serialPortSettingsGroup, group, message.SearchText);
            SearchAssistant.AddGroup(this, _bufferFlushingGroup, group, message.SearchText);
            SearchAssistant.AddGroup(this, _advancedPortSettingsGroup, group, message.SearchText);

            // The group is appended to the results whatever the three AddGroup calls put in it.
            message.SearchElementsGroups.Add(group);
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="message">Message.</param>
        private void Initialize(Messages.NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;
            // A single options object is shared by both helpers. Each reads its own flags from it.
            var rs232Options = _memoryMapService.GetParam<TransmitterRs232Options>(config);

            InitializeSerialPortSettings(config);
            InitializeBufferFlushing(config, rs232Options);
            InitializeAdvancedPortSettings(config, rs232Options);
        }

        /// <summary>
        /// Update context.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="validates">Validates.</param>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            var config = device.Config;
            var rs232Options = _memoryMapService.GetParam<TransmitterRs232Options>(config);

            UpdateContextSerialPortSettings(config);
            UpdateContextBufferFlushing(config, rs232Options);
            UpdateContextAdvancedPortSettings(config, rs232Options);

            _memoryMapService.SetParam(config, rs232Options);
        }

        /// <summary>
        /// Initialize serial port settings.
        /// </summary>
        private void InitializeSerialPortSettings(Config config)
        {
            var baudRate = _memoryMapService.GetParam<TransmitterRs232BaudRate>(config).Value;

            _isActive.Checked = baudRate >= 1200;
            RaisePropertyChanged(() => IsActive);

            // If the stored rate is not in the list, SingleOrDefault gives null and the first
            // entry (1200) is shown. If the list ever held a duplicate, it would throw.
            var valueBaudRate = _baudRate.ComboBoxItems.SingleOrDefault(e => (int)e == (int)baudRate);

            _baudRate.SelectedItem = valueBaudRate ?? _baudRate.ComboBoxItems.First();

            var parityParam = _memoryMapService.GetParam<TransmitterRs232Parity>(config);
            // The enum value from the device is selected as is. The parity list holds every
            // ParityType value.
            _parity.SelectedItem = parityParam.Parity;

            var stopBitParam = _memoryMapService.GetParam<TransmitterRs232StopBit>(config);
            // Same fallback as the baud rate. A stop-bit value other than 1 or 2 shows as 1.
            var valueStopBits = _stopBits.ComboBoxItems.SingleOrDefault(e => (byte)e == stopBitParam.Value);

            _stopBits.SelectedItem = valueStopBits ?? _stopBits.ComboBoxItems.First();

            var flowControlParam = _memoryMapService.GetParam<TransmitterRs232FlowControl>(config);
            _flowControl.SelectedItem = flowControlParam.FlowControl;
        }

        /// <summary>
        /// Update context serial port settings.
        /// </summary>
        private void UpdateContextSerialPortSettings(Config config)
        {
            var baudRate = (uint)(_isActive.Checked ? (int)_baudRate.SelectedItem : 0);
            _memoryMapService.SetParam<TransmitterRs232BaudRate>(config, baudRate);

            // The parameter is read before being written, so only Parity changes on the object
            // that goes back to the config.
            var parityParam = _memoryMapService.GetParam<TransmitterRs232Parity>(config);
            parityParam.Parity = (ParityType)_parity.SelectedItem;

            _memoryMapService.SetParam(config, parityParam);
            _memoryMapService.SetParam<TransmitterRs232StopBit>(config, (byte)_stopBits.SelectedItem);

            var flowControlParam = _memoryMapService.GetParam<TransmitterRs232FlowControl>(config);
            flowControlParam.FlowControl = (FlowControlType)_flowControl.SelectedItem;

            _memoryMapService.SetParam(config, flowControlParam);
        }

        /// <summary>
        /// Initialize buffer flushing.
        /// </summary>
        private void InitializeBufferFlushing(Config config, TransmitterRs232Options rs232Options)
        {
            var afterReceivingAsciiCharacterParam = _memoryMapService.GetParam<TransmitterRs232BufferFlushingAfterReceivingAsciiCharacter>(config);
            // When flushing on a character is on, the stored value is used directly as the list
            // position, and a value past the end of the list throws. When it is off, "None" (the
            // last item) is selected.
            _afterReceivingAsciiCharacter.SelectedItem = rs232Options.IsRs232BufferFlushingAfterReceivingAsciiCharacter ?
                _afterReceivingAsciiCharacter.ComboBoxItems[afterReceivingAsciiCharacterParam.Value] :
                _afterReceivingAsciiCharacter.ComboBoxItems[_afterReceivingAsciiCharacter.ComboBoxItems.Count - 1];

            var afterTimeParam = _memoryMapService.GetParam<TransmitterRs232BufferFlushingAfterTime>(config);

            // The device value is converted before loading, because the combo works in seconds
            // (CustomValueType).
            var afterTime = Converters.TenMilisecondsToSeconds(afterTimeParam.Value);
            _afterTime.LoadValueFrom(afterTime, true);

            var afterReceivingNumberOfCharactersParam = _memoryMapService.GetParam<TransmitterRs232BufferFlushingAfterCharacters>(config);
            _afterReceivingNumberOfCharacters.Value = afterReceivingNumberOfCharactersParam.Value;
        }

        /// <summary>
        /// Update context buffer flushing.
        /// </summary>
        private void UpdateContextBufferFlushing(Config config, TransmitterRs232Options rs232Options)
        {
            // The != compares object references. This works because SelectedItem is the same
            // instance taken from ComboBoxItems.
            rs232Options.IsRs232BufferFlushingAfterReceivingAsciiCharacter = _afterReceivingAsciiCharacter.SelectedItem != _afterReceivingAsciiCharacter.ComboBoxItems[_afterReceivingAsciiCharacter.ComboBoxItems.Count - 1];
            var afterReceivingAsciiCharacter = (byte)(rs232Options.IsRs232BufferFlushingAfterReceivingAsciiCharacter ? _afterReceivingAsciiCharacter.SelectedIndex : 0);
            _memoryMapService.SetParam<TransmitterRs232BufferFlushingAfterReceivingAsciiCharacter>(config, afterReceivingAsciiCharacter);

            var afterTime = (uint)Converters.SecondsToTenMiliseconds(_afterTime.SelectedValueInCustomValueType.Value);
            _memoryMapService.SetParam<TransmitterRs232BufferFlushingAfterTime>(config, afterTime);

            _memoryMapService.SetParam<TransmitterRs232BufferFlushingAfterCharacters>(config, (uint)_afterReceivingNumberOfCharacters.Value);
        }

        /// <summary>
        /// Initialize advanced port settings.
        /// </summary>
        private void InitializeAdvancedPortSettings(Config config, TransmitterRs232Options rs232Options)
        {
            _isDisableDataReceiving.Checked = rs232Options.IsDisableDataReceiving;
            _isDisableDataSending.Checked = rs232Options.IsDisableDataSending;
            _isHalfDuplexMode.Checked = rs232Options.IsHalfDuplexMode;
            _isRetransmitTestMessageToTheServer.Checked = rs232Options.IsRetransmitTestMessageToServer;

            var testPresenceEveryParam = _memoryMapService.GetParam<TransmitterRs232TestPresenceEvery>(config);

            var testPresenceEveryInSeconds = Converters.TenMilisecondsToSeconds(testPresenceEveryParam.Value);
            // A stored interval of 0 means the port's test messages are not checked. Any nonzero
            // interval turns the check on.
            _isCheckTestsSendByDeviceConnectedToThePort.Checked = testPresenceEveryInSeconds > 0;

            // The combo is loaded only when the check is on. Otherwise it keeps whatever it showed
            // before.
            if (_isCheckTestsSendByDeviceConnectedToThePort.Checked)
            {
                _testPresenceEvery.LoadValueFrom(testPresenceEveryInSeconds, true);
            }

            var testMessageParam = _memoryMapService.GetDtaParam<TransmitterRs232TestMessage>(config);
            // The message is loaded whatever the check's state, so it survives toggling the check
            // off and on.
            _testMessage.Value = testMessageParam.Message;
        }

        /// <summary>
        /// Update context advanced port settings.
        /// </summary>
        private void UpdateContextAdvancedPortSettings(Config config, TransmitterRs232Options rs232Options)
        {
            rs232Options.IsDisableDataReceiving = _isDisableDataReceiving.Checked;
            rs232Options.IsDisableDataSending = _isDisableDataSending.Checked;
            rs232Options.IsHalfDuplexMode = _isHalfDuplexMode.Checked;
            rs232Options.IsRetransmitTestMessageToServer = _isRetransmitTestMessageToTheServer.Checked;

            // The combo value is read only when the check is on. Otherwise 0 is written, which
            // means the check is off.
            var testPresenceEvery = (uint)(_isCheckTestsSendByDeviceConnectedToThePort.Checked ? Converters.SecondsToTenMiliseconds(_testPresenceEvery.SelectedValueInCustomValueType.Value) : 0);

            _memoryMapService.SetParam<TransmitterRs232TestPresenceEvery>(config, testPresenceEvery);

            // The DTA parameter is read first so that only Message changes before it is written
            // back.
            var testMessageParam = _memoryMapService.GetDtaParam<TransmitterRs232TestMessage>(config);
            
            testMessageParam.Message = _testMessage.Value;
            
            _memoryMapService.SetDtaParam(config, testMessageParam);
        }
    }
}
