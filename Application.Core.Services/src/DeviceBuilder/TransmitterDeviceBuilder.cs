using System.Linq;
using Application.Core.Domain.ConnectionChannel;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Partitions;
using Application.Core.Factories;
using Application.Core.Utils;

#nullable enable
namespace Application.Core.Services.DeviceBuilder
{
    /// <summary>
    /// Fills a caller-supplied transmitter device from one Config. Call AddConfig before Build,
    /// because Build adds nothing itself.
    /// </summary>
    public class TransmitterDeviceBuilder
    {
        #region Fields
        protected NLog.Logger _logger;
        private readonly ITransmitterDevice _device;
        private readonly IMemoryMapService _memoryMapService;
        #endregion

        #region Constructor
        /// <summary>
        /// The blank device is filled in place and never copied, so the caller's instance and the
        /// result of Build are the same object.
        /// </summary>
        public TransmitterDeviceBuilder(IMemoryMapService memoryMapService, ITransmitterDevice blankDevice)
        {
            _memoryMapService = memoryMapService;
            _device = blankDevice;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the same instance given to the constructor. If AddConfig has not run, the device
        /// is still unfilled.
        /// </summary>
        public IDevice Build()
        {
            return _device;
        }

        /// <summary>
        /// Each step appends to the device's collections, while MonitoringEvents is replaced.
        /// Calling this twice on one device therefore leaves a second set of partitions, inputs,
        /// outputs and channels.
        /// </summary>
        public TransmitterDeviceBuilder AddConfig(Config config)
        {
            _device.Config = config;

            AddMonitoringEvents(config);

            AddPartitions(config);

            AddWiredInput(config);

            AddWiredOutput(config);

            // Channels come last and depend only on the config and the device's support flags, not
            // on the steps above.
            SetSelectedChannels(config, _device.Properties.Support);

            return this;
        }

        /// <summary>
        /// A channel is appended only when the device supports it and it is enabled. The order is
        /// always cellular, SMS, Wi-Fi, Ethernet, whatever the priorities are; nothing here sorts
        /// by priority.
        /// </summary>
        private void SetSelectedChannels(Config config, DeviceSupportedProperties support)
        {
            // These fixed priorities are used only when the device has no stored per-channel
            // priority.
            byte cellularNetworkDefaultPriority = 1;
            byte smsDefaultPriority = 2;
            byte wifiDefaultPriority = 3;
            byte ethernetDefaultPriority = 4;

            if (support.CellularNetwork)
            {
                var primaryAddress = _memoryMapService
                    .GetParam<TransmitterCellularNetworkPrimaryServerAddress>(config).Value;
                var primaryPort = _memoryMapService
                    .GetParam<TransmitterCellularNetworkPrimaryServerPortNumber>(config).Value;
                byte priority;
                bool isEnabled;
                if (support.ChannelPriorities)
                {
                    priority = _memoryMapService.GetParam<TransmitterCellularNetworkPriority>(config).Value;
                    // With stored priorities, 0 means disabled and any other value enables the
                    // channel. The primary address and port are not checked, so a channel can be
                    // enabled with empty server fields.
                    isEnabled = priority > 0;
                }
                else
                {
                    priority = cellularNetworkDefaultPriority;
                    // Without stored priorities, both the primary address and the port must be
                    // non-empty; a missing port alone disables the channel.
                    isEnabled = !string.IsNullOrEmpty(primaryAddress) && !string.IsNullOrEmpty(primaryPort);
                }
                if (isEnabled)
                {
                    // Backup settings are read only for enabled channels. The backup counts as
                    // active when its address is non-empty, and its port is copied either way.
                    var backupAddress = _memoryMapService
                        .GetParam<TransmitterGprsServerBackupAddress>(config).Value;
                    _device.ChannelTypes.Add(new CellularNetworkChannel
                    {
                        Priority = priority,
                        PrimaryServer = new ServerBaseInfo
                        {
                            IsActive = true,
                            Address = primaryAddress,
                            Port = primaryPort
                        },
                        BackupServer = new ServerBaseInfo
                        {
                            IsActive = !string.IsNullOrEmpty(backupAddress),
                            Address = backupAddress,
                            Port = _memoryMapService.GetParam<TransmitterGprsServerBackupPortNumber>(config).Value
                        }
                    });
                }
            }

            if (support.SmsMode)
            {
                var primaryPhoneNumber = _memoryMapService
                    .GetParam<TransmitterPrimaryServerPhoneNumber>(config).Value;
                byte priority;
                bool isEnabled;
                if (support.ChannelPriorities)
                {
                    priority = _memoryMapService.GetParam<TransmitterSmsPriority>(config).Value;
                    isEnabled = priority > 0;
                }
                else
                {
                    priority = smsDefaultPriority;
                    // For SMS the only enabling field is the primary phone number. The backup
                    // number is copied without any check.
                    isEnabled = !string.IsNullOrEmpty(primaryPhoneNumber);
                }
                if (isEnabled)
                {
                    _device.ChannelTypes.Add(new SmsModeChannel
                    {
                        Priority = priority,
                        PrimaryServer = new SmsModeServerBaseInfo
                        {
                            PhoneNumber = primaryPhoneNumber
                        },
                        BackupServer = new SmsModeServerBaseInfo
                        {
                            PhoneNumber = _memoryMapService.GetParam<TransmitterBackupServerPhoneNumber>(config).Value
                        }
                    });
                }
            }

            if (support.Wifi)
            {
                var primaryAddress = _memoryMapService
                    .GetParam<TransmitterWiFiNetworkPrimaryServerAddress>(config).Value;
                var primaryPort = _memoryMapService
                    .GetParam<TransmitterWifiNetworkPrimaryServerPortNumber>(config).Value;
                byte priority;
                bool isEnabled;
                if (support.ChannelPriorities)
                {
                    priority = _memoryMapService.GetParam<TransmitterWifiNetworkPriority>(config).Value;
                    isEnabled = priority > 0;
                }
                else
                {
                    priority = wifiDefaultPriority;
                    isEnabled = !string.IsNullOrEmpty(primaryAddress) && !string.IsNullOrEmpty(primaryPort);
                }
                if (isEnabled)
                {
                    var backupAddress = _memoryMapService
                        .GetParam<TransmitterWiFiNetworkBackupServerAddress>(config).Value;
                    _device.ChannelTypes.Add(new WifiChannel
                    {
                        Priority = priority,
                        PrimaryServer = new ServerBaseInfo
                        {
                            IsActive = true,
                            Address = primaryAddress,
                            Port = primaryPort
                        },
                        BackupServer = new ServerBaseInfo
                        {
                            IsActive = !string.IsNullOrEmpty(backupAddress),
                            Address = backupAddress,
                            Port = _memoryMapService.GetParam<TransmitterWifiNetworkBackupServerPortNumber>(config).Value
                        }
                    });
                }
            }

            if (support.Ethernet)
            {
                var primaryAddress = _memoryMapService
                    .GetParam<TransmitterEthernetPrimaryServerAddress>(config).Value;
                var primaryPort = _memoryMapService
                    .GetParam<TransmitterEthernetPrimaryServerPortNumber>(config).Value;
                byte priority;
                bool isEnabled;
                if (support.ChannelPriorities)
                {
                    priority = _memoryMapService.GetParam<TransmitterEthernetPriority>(config).Value;
                    isEnabled = priority > 0;
                }
                else
                {
                    priority = ethernetDefaultPriority;
                    isEnabled = !string.IsNullOrEmpty(primaryAddress) && !string.IsNullOrEmpty(primaryPort);
                }
                if (isEnabled)
                {
                    var backupAddress = _memoryMapService
                        .GetParam<TransmitterEthernetBackupServerAddress>(config).Value;
                    _device.ChannelTypes.Add(new EthernetChannel
                    {
                        Priority = priority,
                        PrimaryServer = new ServerBaseInfo
                        {
                            IsActive = true,
                            Address = primaryAddress,
                            Port = primaryPort
                        },
                        BackupServer = new ServerBaseInfo
                        {
                            IsActive = !string.IsNullOrEmpty(backupAddress),
                            Address = backupAddress,
                            Port = _memoryMapService.GetParam<TransmitterEthernetBackupServerPortNumber>(config).Value
                        }
                    });
                }
            }
        }
        #endregion

        #region Monitoring events
        /// <summary>
        /// Events are matched to their settings, status, SMS notifications and SIA descriptions by
        /// position i, not by event number.
        /// </summary>
        private void AddMonitoringEvents(Config config)
        {
            // [0x01F575FA] Количество событий мониторинга
            var eventsCount = _memoryMapService
                .GetDtaParam<TransmitterEventList>(config);
            // [0x6FE51A36] Тексты на событие мониторинга
            var eventsMessages = _memoryMapService
                .GetDtaParam<TransmitterEventMessages>(config);
            // [0x435FE788] Состояния на события мониторинга
            var eventStatus = _memoryMapService
                .GetDtaParam<TransmitterEventStatus>(config);
            // [0x746599DD] SMS уведомления на события мониторинга
            var smsNotifications = _memoryMapService
                .GetDtaParam<TransmitterEventSmsNotificationsDtaParam>(config);
            // [0x9065E57B] Параметры мониторинга событий (Источники приема мониторинга)
            var eventSettings = _memoryMapService
                .GetDtaParam<TransmitterEventMonitoring>(config);
            // Phone numbers are read whether or not the device supports SIA DC-09.
            var eventsSiaIpPhoneNumbers = _memoryMapService
                .GetDtaParam<TransmitterEventPhoneNumbers>(config);

            // This stays null when SIA DC-09 is unsupported. The lifted comparison below then
            // yields false, so no description is set.
            TransmitterDescriptionOfEventsDtaParam? eventsSiaIpDc09Params = null;
            if (_device.Properties.Support.SiaIpDc09)
            {
                // [0x8E1890D3] SIA_ID
                eventsSiaIpDc09Params = _memoryMapService
                    .GetDtaParam<TransmitterDescriptionOfEventsDtaParam>(config);
            }

            var monitoringEvents = new TransmitterMonitoringEvents();
            // Cleared so the list holds exactly the stored numbers, in stored order.
            monitoringEvents.PhoneNumbers.Clear();
            foreach (var phoneNumber in eventsSiaIpPhoneNumbers.Messages)
            {
                monitoringEvents.PhoneNumbers.Add(phoneNumber);
            }
            foreach (var message in eventsMessages.Messages)
            {
                monitoringEvents.Messages.Add(message);
            }
            for (var i = 0; i < eventsCount.Events.Count; i++)
            {
                var commonEvent = eventsCount.Events.ElementAt(i);
                // This assumes the monitoring settings have at least as many entries as the event
                // list.
                var eventSetting = eventSettings.MonitoringEvents[i];
                var monitoringEvent = new TransmitterMonitoringEvent
                {
                    EventType = commonEvent.EventType,
                    Number = commonEvent.EventNumber,
                    IsEthernetMonitoring = eventSetting.IsEthernet,
                    IsSmsMonitoring = eventSetting.IsSms,
                    IsCellularNetworkMonitoring = eventSetting.IsCellularNetwork,
                    IsSkipInitialStateInMonitoring = eventSetting.IsSkipInitialState
                };
                // Status, SMS and SIA lists may be shorter than the event list. Events past their
                // end keep the defaults of TransmitterMonitoringEvent.
                if (eventStatus.MessageNumbers.Count > i) monitoringEvent.StatusMessageIndex = eventStatus.MessageNumbers[i];
                if (smsNotifications.Notifications.Count > i) monitoringEvent.SmsNotifications = smsNotifications.Notifications[i].Notifications;
                if (eventsSiaIpDc09Params?.Messages.Count > i) monitoringEvent.SiaDc09DescriptionOnEvent = eventsSiaIpDc09Params.Messages[i];
                monitoringEvents.Events.Add(monitoringEvent);
            }

            _device.MonitoringEvents = monitoringEvents;
        }
        #endregion

        #region Partitions
        private void AddPartitions(Config config)
        {
            var partitionOptions = _memoryMapService
                .GetDtaParam<TransmitterPartitionOptions>(config);
            // [0xAD766E7F] Включено разделение объекта на части
            var logicParam = _memoryMapService
                .GetDtaParam<TransmitterPartitionsLogicParam>(config);
            // [0xE58C4F8E] Время на выдержку на выход
            var timeForExit = _memoryMapService
                .GetDtaParam<TransmitterPartitionArmingDelayExit>(config);
            // [0xCE8C5F4A] Время на выдержку на вход
            var timeForEntry = _memoryMapService
                .GetDtaParam<TransmitterPartitionArmingDelayEntry>(config);

            // Delay and logic arrays must hold at least Counts.Partitions entries. Partitions are
            // created with indices 0 to Counts.Partitions - 1.
            for (short partitionIndex = 0; partitionIndex < _device.Counts.Partitions; partitionIndex++)
            {
                var partition = PartitionFactory.GetTransmitterPartition(partitionIndex);
                // Stored delays go through Converters.TenMilisecondsToSeconds and are then cast to
                // short.
                partition.TimeForExit = (short)Converters.TenMilisecondsToSeconds(timeForExit.Values[partitionIndex]);
                partition.TimeForEntry = (short)Converters.TenMilisecondsToSeconds(timeForEntry.Values[partitionIndex]);
                partition.ArmingInputNumber = logicParam.Partitions[partitionIndex].ArmingInputNumber;
                _device.Partitions.Add(partition);
            }
        }
        #endregion

        #region WiredInput
        private void AddWiredInput(Config config)
        {
            var noInput = _memoryMapService.GetParam<TransmitterNOInput>(config);
            var eolInput = _memoryMapService.GetParam<TransmitterEOLInput>(config);
            var deolInput = _memoryMapService.GetParam<TransmitterDEOLInput>(config);
            // [0xCB281695] Тип запроса ответа на удаленном объекте (в зависимости от входа)
            var delayedInput = _memoryMapService.GetParam<TransmitterInputDelayed>(config);
            // [0x9D3604C7] Входы заблокированы (в зависимости от входа)
            var lockInput = _memoryMapService.GetParam<TransmitterInputLock>(config);
            var inputPartitionEnable = _memoryMapService.GetDtaParam<TransmitterPartitionInputs>(config);
            var inputSensitivity = _memoryMapService.GetDtaParam<TransmitterInputsSensitivity>(config);
            // [0x8FE60E62] Время антипомехи и количество нарушений для тревоги
            var antiInterlockingTime = _memoryMapService
                .GetDtaParam<TransmitterWiredInputInterlockingPeriod>(config);
            // [0x8FE60E62] Время антипомехи и количество нарушений для тревоги
            var antiInterlockingCounts = _memoryMapService
                .GetDtaParam<TransmitterWiredInputInterlockingViolations>(config);
            var LineIsConfigured = _memoryMapService.GetParam<TransmitterLineIsConfigured>(config);
            var LineIsOutput = _memoryMapService.GetParam<TransmitterLineIsOutput>(config);

            // Config arrays are indexed by the raw slot i. With a tamper input the slots are
            // 0..N-1; without one they are 1..N, so those arrays need N + 1 entries.
            var startTamper = _device.Properties.Support.TamperInput ? 0 : 1;
            for (short i = (short)startTamper; i < _device.Counts.WiredInputs + startTamper; i++)
            {
                // This maps a raw slot to an input number. With tamper and N = 4, slots 0,1,2,3
                // become inputs 3,0,1,2, so the tamper slot becomes the last input. Without
                // tamper, slots 1..4 become 0..3.
                var inputNumberTamper = (short)(_device.Properties.Support.TamperInput && i <= startTamper ?
                    i - 1 + _device.Counts.WiredInputs : i - 1);
                // On bidirectional devices a line becomes an input only if it is configured and
                // not marked as an output. Skipped lines make WiredInputs shorter than
                // Counts.WiredInputs.
                if (_device.Properties.Support.BidirectionalIO && (
                    !LineIsConfigured.Get(inputNumberTamper) || LineIsOutput.Get(inputNumberTamper))) continue;
                var input = InputFactory.GetTransmitterWiredInput(inputNumberTamper);
                input.Sensitivity = inputSensitivity.Values[i];
                // If the stored value is wider than a byte, only its low 8 bits are kept, e.g. 259
                // becomes 3. A count of 0 turns interlocking off.
                input.InterlockingViolations = (uint)(byte)antiInterlockingCounts.Values[i];
                input.IsInterlocking = input.InterlockingViolations != 0;
                input.InterlockingDuration = antiInterlockingTime.Values[i];
                for (short count = 0; count < _device.Counts.Partitions; count++)
                {
                    // Partition membership is looked up by partition index and raw slot, not by
                    // input number.
                    var value = inputPartitionEnable.GetInputAssignedToPartitiont(count, i);
                    input.Partitions.Add(count, value);
                }
                // The DEOL flag only matters when the EOL flag is also set. Without EOL the mode
                // is the plain variant.
                input.Mode =
                    noInput.Get(i) ? eolInput.Get(i) ? deolInput.Get(i) ?
                    InputMode.DEOL_NC : InputMode.EOL_NC : InputMode.NC :
                    eolInput.Get(i) ? deolInput.Get(i) ? InputMode.DEOL_NO : InputMode.EOL_NO : InputMode.NO;
                input.IsLocked = lockInput.Get(i);
                input.ResponseType = delayedInput.Get(i) ? InputResponseType.Delayed : InputResponseType.Instant;
                _device.WiredInputs.Add(input);
            }
        }
        #endregion

        #region WiredOutput
        /// <summary>
        /// Outputs are numbered 0 to Counts.WiredOutputs - 1. On bidirectional devices only lines
        /// that are both configured and marked as outputs are added, so some ids can be missing.
        /// </summary>
        private void AddWiredOutput(Config config)
        {
            // [0x829F61BF] Задержки на активацию выходов
            var reactionTime = _memoryMapService.GetDtaParam<TransmitterOutputsReactionTime>(config);
            // [0xF7F9A9A5] Проверять наличие мобильного интернета для включения выходов
            var mobileInet = _memoryMapService.GetParam<TransmitterWatchdogOptionsParam>(config, WatchDogServerType.MobileData);
            // [0x09651D82] Проверять подключение к серверу (примечание: не трогать этот параметр, для его
            // управления используются новые параметры)
            var server = _memoryMapService.GetParam<TransmitterWatchdogOptionsParam>(config, WatchDogServerType.Server);
            // [0x8AD46750] Проверка сотовой сети/сигнал GSM
            var watchdogGsmSignal = _memoryMapService
                .GetParam<TransmitterWatchdogOptionsParam>(config, WatchDogServerType.CellularNetworkSignal);
            // [0xD79A949D] Проверка подключения точки Wi-Fi к сети
            var watchdogWifiSignal = _memoryMapService
                .GetParam<TransmitterWatchdogOptionsParam>(config, WatchDogServerType.WifiSignal);
            // [0x5EEB436A] Выход включается по событиям выхода, если интернет доступен
            var outputStatesInet = _memoryMapService
                .GetDtaParam<TransmitterWiredOutputActivePhoneNumbers>(config);
            // [0x2246B3D1] Выход также активуется по событиям выхода, если интернет недоступен
            var outputStatesInetFail = _memoryMapService
                .GetDtaParam<TransmitterWiredOutputActivationPhoneNumbers>(config);
            var active = _memoryMapService
                .GetDtaParam<TransmitterActiveOutputByInputAndNetworkAvailable>(config);
            var inactive = _memoryMapService
                .GetDtaParam<TransmitterActivationOutputByInputAndNetworkNotAvailable>(config);
            var LineIsConfigured = _memoryMapService.GetParam<TransmitterLineIsConfigured>(config);
            var LineIsOutput = _memoryMapService.GetParam<TransmitterLineIsOutput>(config);

            for (ushort id = 0; id < _device.Counts.WiredOutputs; id++)
            {
                if (!_device.Properties.Support.BidirectionalIO || (
                    LineIsConfigured.Get(id) && LineIsOutput.Get(id)))
                {
                    var output = OutputFactory.GetTransmitterWiredOutput(id);
                    output.ReactionTime = reactionTime.Values[id];
                    output.ActivateWhenMobileDataWatchdog = server.GetActivateOutput(id);
                    output.ActivateWhenMobileNetworkWatchdog = watchdogGsmSignal.GetActivateOutput(id);
                    output.ActivateWhenEthernetWatchdog = mobileInet.GetActivateOutput(id);
                    output.ActivateWhenWifiDataWatchdog = watchdogWifiSignal.GetActivateOutput(id);
                    output.ActivateWhenNoGsmSignal = watchdogGsmSignal.GetImmediatelyActivateOutput(id);
                    output.ActivateWhenNoWifiSignal = watchdogGsmSignal.GetImmediatelyActivateOutput(id);
                    output.ActivateWhenNoConnectionToServer = server.GetImmediatelyActivateOutput(id);

                    // Получаем список активных номеров для конкретного выхода
                    if (outputStatesInet.PhoneNumbers.Any(p => p.OutputIds.Any(o => o == id)))
                    {
                        // Присоединяем все активные номера
                        for (var j = 0; j < _device.Counts.WiredOutputPhoneNumbers; j++)
                        {
                            // One placeholder is added per slot before any check, so
                            // ActivatePhoneNumbers always ends with Counts.WiredOutputPhoneNumbers
                            // entries and invalid or absent numbers stay empty.
                            output.ActivatePhoneNumbers.Add(string.Empty);
                            // In the new layout each output owns a block of slots: with 3 numbers
                            // per output, output 2, slot 1 reads index 1 + 2*3 = 7. In the old
                            // layout every slot reads the first entry that lists this output, so
                            // all slots get the same number.
                            var phoneNumberIndex = _device.Properties.Support.NewWiredOutputPhoneNumbers
                                ? j + id * _device.Counts.WiredOutputPhoneNumbers
                                : outputStatesInet.PhoneNumbers.IndexOf(outputStatesInet.PhoneNumbers.First(p => p.OutputIds.Any(o => o == id)));
                            // An index past the end of the list, or an entry that does not list
                            // this output, leaves the slot empty.
                            if (outputStatesInet.PhoneNumbers.Count <= phoneNumberIndex) continue;
                            if (!outputStatesInet.PhoneNumbers[phoneNumberIndex].OutputIds.Any(o => o == id)) continue;
                            // Membership comes from one parameter and the number text from
                            // another. The message list must reach every index that passes the
                            // checks above.
                            var number = outputStatesInetFail.Messages[phoneNumberIndex];
                            if (Functions.IsPhoneNumber(number)) output.ActivatePhoneNumbers[j] = number;
                        }
                    }

                    // Cleared so the list has exactly one entry per wired input.
                    output.ActiveOutputByInputStates.Clear();
                    // Bit k of each mask matches raw input slot k in AddWiredInput. With tamper,
                    // input 0 uses bit value 1; without tamper it uses 2, then 4, and so on.
                    var inputBit = (_device.Properties.Support.TamperInput) ? 1 : 2;
                    for (var i = 0; i < _device.Counts.WiredInputs; i++)
                    {
                        // Both bits set give Activate. Only the first mask gives ActivateWhenNetworkAvailable, only
                        // the second gives Toggle, and neither gives NoAction.
                        var activeOutputByInputState = (active.Values[id] & inputBit) != 0
                            ? ((inactive.Values[id] & inputBit) != 0
                                ? ActiveOutputByInputStates.Activate
                                : ActiveOutputByInputStates.ActivateWhenNetworkAvailable)
                            : ((inactive.Values[id] & inputBit) != 0
                                ? ActiveOutputByInputStates.Toggle
                                : ActiveOutputByInputStates.NoAction);
                        // Entries follow Counts.WiredInputs even when AddWiredInput skipped
                        // bidirectional lines, so positions here do not always line up with the
                        // WiredInputs list.
                        output.ActiveOutputByInputStates.Add(activeOutputByInputState);
                        inputBit <<= 1;
                    }

                    _device.WiredOutputs.Add(output);
                }
            }
        }
        #endregion
    }
}
