/*
 * Turns the raw configuration of a control panel into the device's partitions, zones, outputs,
 * monitoring events and connection channels, then adds users, radio devices and smart devices.
 * Every Add method fills the device passed to the constructor in place and returns the builder so
 * calls can be chained; Build hands back that same device. AddConfig has to run before
 * AddExtraData, because radio zones, sirens and remote controllers read their settings from the
 * device's Config. Within AddExtraData users come first so that controllers and tags can find
 * their user, and AddSnapLDevices skips smart devices whose serial number is already present.
 */
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Connection;
using Application.Core.Domain.ConnectionChannel;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Device;
using Application.Core.Domain.Emi;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Factories;
using Application.Core.Utils;

namespace Application.Core.Services.DeviceBuilder
{
    /// <summary>
    /// Fills a caller-supplied control panel from its Config and from the devices and users kept
    /// outside the configuration (read from the panel or from an EMI file). Times in the
    /// configuration are in tens of milliseconds; the device keeps seconds (sensitivity in
    /// milliseconds), as the view models write them.
    /// </summary>
    public class CpxDeviceBuilder
    {
        /// <summary>
        /// Partition membership sits in the options word from bit 16 up, one bit per partition:
        /// with three partitions, options 0x00050000 set bits 16 and 18 and give partition 0 true,
        /// 1 false and 2 true.
        /// </summary>
        private const int PartitionBitsOffset = 16;

        private readonly ICpxDevice _device;
        private readonly IMemoryMapService _memoryMapService;
        private readonly IWirelessDeviceService _wirelessDeviceService;
        private readonly IBinarySerializeService _serializeService;

        /// <summary>
        /// The services come from inputData and the device is filled in place, not copied.
        /// </summary>
        public CpxDeviceBuilder(DeviceBuilderBasicInputData inputData, ICpxDevice blankDevice)
        {
            _memoryMapService = inputData.MemoryMapService;
            _wirelessDeviceService = inputData.WirelessDeviceService;
            _serializeService = inputData.SerializeService;
            _device = blankDevice;
        }

        /// <summary>
        /// Returns the instance given to the constructor, in whatever state the Add calls left it.
        /// </summary>
        public IDevice Build()
        {
            return _device;
        }

        /// <summary>
        /// The wired zones, wired outputs, partitions, monitoring events and connection channels of
        /// the configuration.
        /// </summary>
        public CpxDeviceBuilder AddConfig(Config config)
        {
            // Config is stored before anything else, since AddExtraData later reads it from the
            // device instead of taking it as an argument.
            _device.Config = config;

            AddPartitions(config);
            AddWiredInputs(config);
            AddWiredOutputs(config);
            AddMonitoringEvents(config);
            AddChannels(config);

            return this;
        }

        /// <summary>
        /// The users, radio devices, smart devices and smart home configuration. Radio devices
        /// become wireless zones, keypads, sirens, remote controllers or smart tags by their kind.
        /// </summary>
        public CpxDeviceBuilder AddExtraData(ConfigExtraData extraData)
        {
            // Without extra data the device keeps only what AddConfig gave it.
            if (extraData == null)
            {
                return this;
            }

            // Users are added first, because GetUser in AddRemoteController and AddSmartTag looks
            // them up in the device's list; a missing list counts as empty.
            foreach (var user in extraData.Users ?? new List<User>())
            {
                _device.Users.Add(UserFactory.GetUser(_device, user));
            }

            // Sirens are gathered and placed after the loop, since each takes the next wireless
            // output slot and the list is already in Number order.
            var sirens = new List<WirelessDevice>();
            foreach (var wirelessDevice in (extraData.WirelessDevices ?? new List<WirelessDevice>()).OrderBy(d => d.Number))
            {
                // The checks run in this order, so a device that is both a remote controller and a
                // smart tag becomes a controller; whatever is none of the three becomes a wireless
                // zone.
                if (_wirelessDeviceService.IsRemoteController(wirelessDevice))
                {
                    AddRemoteController(wirelessDevice);
                }
                else if (_wirelessDeviceService.IsSmartTag(wirelessDevice))
                {
                    AddSmartTag(wirelessDevice);
                }
                else if (_wirelessDeviceService.IsOutput(wirelessDevice))
                {
                    sirens.Add(wirelessDevice);
                }
                else
                {
                    AddWirelessInput(wirelessDevice);
                }
            }

            AddWirelessOutputs(sirens);

            // These are added as given, without the serial number check that AddSnapLDevices
            // makes.
            foreach (var smartDevice in extraData.SmartDevices ?? new List<Domain.SmartDevices.SmartDevice>())
            {
                _device.SmartDevices.Add(smartDevice);
            }

            // A null smart home configuration leaves the device's current one in place.
            if (extraData.SmartHomeConfiguration != null)
            {
                _device.SmartHomeConfiguration = extraData.SmartHomeConfiguration;
            }

            return this;
        }

        /// <summary>
        /// Smart devices read over SNAP-L: every device whose sections describe a smart device.
        /// </summary>
        public CpxDeviceBuilder AddSnapLDevices(ICollection<DeviceSnapL> devices, ISmartDeviceService smartDeviceService)
        {
            foreach (var device in devices ?? new List<DeviceSnapL>())
            {
                var smartDevice = smartDeviceService.CreateSmartDeviceFromSections(device.Sections);
                // Sections that describe no smart device give null and are skipped, as is any
                // device whose serial number is already in the list, including those from
                // AddExtraData.
                if (smartDevice != null && !_device.SmartDevices.Any(s => s.SerialNumber == smartDevice.SerialNumber))
                {
                    _device.SmartDevices.Add(smartDevice);
                }
            }

            return this;
        }

        private void AddPartitions(Config config)
        {
            // Ids run from 0 to Counts.Partitions - 1; a disabled partition is skipped, so the
            // list can have gaps in its ids.
            for (short id = 0; id < _device.Counts.Partitions; id++)
            {
                var options = _memoryMapService.GetParam<CpxPartitionOptions>(config, id);
                if (options.IsDisable)
                {
                    continue;
                }

                var autoArming = _memoryMapService.GetParam<CpxPartitionAutoArmimgTimer>(config, id);
                var autoDisarming = _memoryMapService.GetParam<CpxPartitionAutoDisarmingTimer>(config, id);

                var partition = PartitionFactory.GetPartition(id);
                partition.Name = _memoryMapService.GetParam<CpxPartitionName>(config, id).Value;
                partition.IsDefault = options.IsDefault;
                // The stored options say when the entry and exit sound is off, so both flags are
                // inverted here.
                partition.IsSoundSignallingOfTimeForEntry = !options.IsNotSoundSignalingOfTimeForEntry;
                partition.IsSoundSignallingOfTimeForExit = !options.IsNotSoundSignalingOfTimeForExit;
                // Stored times are in tens of milliseconds, so a stored 3000 becomes an exit time
                // of 30 seconds.
                partition.TimeForExit = (short)_memoryMapService.GetParam<CpxPartitionTimeForExit>(config, id).Value.TenMilisecondsToSeconds();
                partition.AlarmTime = (short)_memoryMapService.GetParam<CpxPartitionAlarmTime>(config, id).Value.TenMilisecondsToSeconds();
                // The auto arming and disarming times are copied as stored, without conversion.
                partition.IsAutoArmingTime = autoArming.IsEnable;
                partition.AutoArmingTime = autoArming.Time;
                partition.IsAutoDisarmingTime = autoDisarming.IsEnable;
                partition.AutoDisarmingTime = autoDisarming.Time;
                _device.Partitions.Add(partition);
            }
        }

        /// <summary>
        /// A wired line in mode Wireless holds a radio device's zone, which AddWirelessInput builds.
        /// </summary>
        private void AddWiredInputs(Config config)
        {
            for (short id = 0; id < _device.Counts.WiredInputs; id++)
            {
                // A line is skipped when either check holds, so a disabled line gives no zone at
                // all.
                if (_memoryMapService.GetParam<CpxInputOptions>(config, id).IsDisabled || _memoryMapService.GetParam<CpxInputMode>(config, id).Mode == InputMode.Wireless)
                {
                    continue;
                }

                var input = InputFactory.GetCpxWiredInput(id);
                ReadInput(config, input);
                // Only wired zones read a sensitivity, kept in milliseconds: a stored 5 becomes
                // 50.
                input.Sensitivity = _memoryMapService.GetParam<CpxInputSensitivity>(config, id).Value.TenMilisecondsToMiliseconds();
                _device.WiredInputs.Add(input);
            }
        }

        /// <summary>
        /// A radio device on a zone line becomes a wireless zone with the settings stored for that
        /// line.
        /// </summary>
        private void AddWirelessInput(WirelessDevice wirelessDevice)
        {
            var input = InputFactory.GetWirelessInput(wirelessDevice);
            // ReadInput reads the settings of the line whose Id the factory gave the input, and
            // also sets Mode from the stored value.
            ReadInput(_device.Config, input);
            // The mode is forced to Wireless after ReadInput, whatever the line stores.
            input.Mode = InputMode.Wireless;
            // LED and frequent alarm settings come from the radio device, not from the
            // configuration.
            if (wirelessDevice is IDetectorWithLED detectorWithLed)
            {
                input.SignalAlarmWithLED = detectorWithLed.SignalAlarmWithLED;
            }

            if (wirelessDevice is IDetectorWithFrequentAlarms detectorWithFrequentAlarms)
            {
                input.VeryFrequentAlarms = detectorWithFrequentAlarms.VeryFrequentAlarms;
            }

            _device.WirelessInputs.Add(input);
        }

        /// <summary>
        /// Shared by wired and wireless zones; it sets everything both keep, so sensitivity and the
        /// wireless-only flags are left to the callers.
        /// </summary>
        private void ReadInput(Config config, CpxWiredInput input)
        {
            var id = input.Id;
            var options = _memoryMapService.GetParam<CpxInputOptions>(config, id);
            var mode = _memoryMapService.GetParam<CpxInputMode>(config, id);

            input.Name = _memoryMapService.GetParam<CpxInputName>(config, id).Value;
            input.Mode = mode.Mode;
            input.IsInterlockingPermanent = mode.IsInterlockingPermanent;
            // The value goes through sbyte before the enum cast, so a stored 0xFF becomes response
            // type -1.
            input.ResponseType = (InputResponseType)(sbyte)_memoryMapService.GetParam<CpxInputResponseType>(config, id).Value;
            input.InterlockingDisruptions = _memoryMapService.GetParam<CpxInputInterlockingDisruptions>(config, id).Value;
            // Interlocking is on whenever the disruption count is not 0.
            input.IsInterlocking = input.InterlockingDisruptions != 0;
            input.Delay = (uint)_memoryMapService.GetParam<CpxInputDelay>(config, id).Value.TenMilisecondsToSeconds();
            input.IsInterlockingAfterTimeForExit = options.IsInterlockingAfterTimeForExit;
            input.IsAlarmAfterTimeForExit = options.IsAlarmAfterTimeForExit;
            input.IsIgnoreDuringArming = options.IsIgnoreDuringArming;
            input.IsChime = options.IsChime;
            // Zone membership uses the same options word as the flags above.
            input.Partitions = GetPartitions(options.Value);
        }

        private void AddWiredOutputs(Config config)
        {
            // Each emergency button type is one bitmask with a bit per wired output: fire 0b101
            // marks outputs 0 and 2.
            var fire = _memoryMapService.GetParam<CpxEmergencyButtonFire>(config).Value;
            var help = _memoryMapService.GetParam<CpxEmergencyButtonHelp>(config).Value;
            var panic = _memoryMapService.GetParam<CpxEmergencyButtonPanic>(config).Value;

            for (ushort id = 0; id < _device.Counts.WiredOutputs; id++)
            {
                // Disabled outputs are skipped, leaving gaps in the ids.
                var options = _memoryMapService.GetParam<CpxOutputOptions>(config, id);
                if (options.IsDisabled)
                {
                    continue;
                }

                var output = OutputFactory.GetCpxWiredOutput(id);
                output.Name = _memoryMapService.GetParam<CpxOutputName>(config, id).Value;
                output.Type = (OutputType)_memoryMapService.GetParam<CpxOutputType>(config, id).Value;
                output.Duration = (uint)_memoryMapService.GetParam<CpxOutputDuration>(config, id).Value.TenMilisecondsToSeconds();
                output.IsEmergencyButtonFire = (fire & (1u << id)) != 0;
                output.IsEmergencyButtonHelp = (help & (1u << id)) != 0;
                output.IsEmergencyButtonPanic = (panic & (1u << id)) != 0;
                output.Partitions = GetPartitions(options.Value);
                _device.WiredOutputs.Add(output);
            }
        }

        /// <summary>
        /// Sirens take the wireless output slots in the order of their zone lines.
        /// </summary>
        private void AddWirelessOutputs(IList<WirelessDevice> sirens)
        {
            var config = _device.Config;
            // The loop stops at whichever runs out first: five sirens and four wireless output
            // slots give four outputs, and the fifth siren is dropped.
            for (ushort id = 0; id < sirens.Count && id < _device.Counts.WirelessOutputs; id++)
            {
                var output = OutputFactory.GetWirelessOutput(sirens[id]);
                // The output takes its slot index as Id, and its settings are read from that slot,
                // not from the radio device's Number.
                output.Id = id;
                // The offset is one past the wired output count: with 8 wired outputs it is 9.
                output.OutputNumberOffset = (ushort)(_device.Counts.WiredOutputs + 1);
                output.Name = _memoryMapService.GetParam<CpxWirelessOutputName>(config, id).Value;
                output.Type = (OutputType)_memoryMapService.GetParam<CpxWirelessOutputType>(config, id).Value;
                output.Duration = (uint)_memoryMapService.GetParam<CpxWirelessOutputDuration>(config, id).Value.TenMilisecondsToSeconds();
                output.Partitions = GetPartitions(_memoryMapService.GetParam<CpxWirelessOutputOptions>(config, id).Value);
                _device.WirelessOutputs.Add(output);
            }
        }

        /// <summary>
        /// The controller's slot is its Number; the slot keeps its user and one function per
        /// button (one byte each, button 0 lowest).
        /// </summary>
        private void AddRemoteController(WirelessDevice wirelessDevice)
        {
            var remoteController = RemoteControllerFactory.GetRemoteController(wirelessDevice, _device.Type);
            // Unlike sirens, a controller's configuration slot is its Number, so gaps between
            // Numbers do not shift it.
            var slot = (int)wirelessDevice.Number;
            var userNumber = _memoryMapService.GetParam<CpxRemoteControllerUserNumber>(_device.Config, slot).Value;
            remoteController.User = GetUser(userNumber);

            var buttons = _memoryMapService.GetParam<CpxRemoteControllerButtons>(_device.Config, slot).Value;
            // At most four buttons are read, one byte each from the low end: with buttons 0x0201,
            // button 0 is matched against 0x01, button 1 against 0x02 and buttons 2 and 3 against
            // 0.
            for (var button = 0; button < remoteController.ButtonFunctions.Length && button < 4; button++)
            {
                var function = (buttons >> (button * 8)) & 0xFF;
                var value = ButtonFunctions.FirstOrDefault(f => f.Value == function);
                // A byte that matches none of the four functions leaves the factory's function for
                // that button.
                if (value != null)
                {
                    remoteController.ButtonFunctions[button] = value;
                }
            }

            _device.RemoteControllers.Add(remoteController);
        }

        /// <summary>
        /// A tag keeps its user in the resync counter of its radio device.
        /// </summary>
        private void AddSmartTag(WirelessDevice wirelessDevice)
        {
            var smartTag = SmartTagFactory.GetSmartTag(wirelessDevice);
            // Without a counter the tag gets the unassigned user id; an id with no matching user
            // also gives the unassigned user.
            smartTag.User = GetUser(wirelessDevice.KeeloqCounter?.Resync ?? UserFactory.UnassignedUserId);
            _device.SmartTags.Add(smartTag);
        }

        private void AddMonitoringEvents(Config config)
        {
            // Events live in the first DtaParam with Index 0 and are read big-endian; when it is
            // missing or empty, MonitoringEvents is left as it was.
            var eventsParam = config.DtaParams.OfType<Domain.MemoryMap.Params.ParamTypes.DtaParam>().FirstOrDefault(p => p.Index == 0);
            var data = eventsParam?.Value?.Data;
            if (data == null || data.Length == 0)
            {
                return;
            }

            _device.MonitoringEvents = _serializeService.Deserialize<CpxMonitoringEvents>(data, true);
        }

        /// <summary>
        /// The channels the device supports and the configuration turns on, in the order cellular,
        /// SMS, Wi-Fi, Ethernet. With channel priorities a channel is on when its priority is not
        /// 0; without them when its primary server (for SMS its phone number) is set, and it takes
        /// its fixed priority.
        /// </summary>
        private void AddChannels(Config config)
        {
            // A channel the device does not support is never read. Each of the four blocks adds a
            // channel only when its priority is above 0.
            var support = _device.Properties.Support;

            if (support.CellularNetwork)
            {
                var address = _memoryMapService.GetParam<CpxCellularNetworkPrimaryServerAddress>(config).Value;
                var port = _memoryMapService.GetParam<CpxCellularNetworkPrimaryServerPortNumber>(config).Value;
                // Cellular takes the fixed priority 1, SMS 2, Wi-Fi 3 and Ethernet 4 when the
                // device has no channel priorities.
                var priority = GetChannelPriority<CpxCellularNetworkPriority>(config, 1, address, port);
                if (priority > 0)
                {
                    _device.ChannelTypes.Add(new CellularNetworkChannel
                    {
                        Priority = priority,
                        PrimaryServer = GetServer(true, address, port),
                        BackupServer = GetBackupServer(
                            _memoryMapService.GetParam<CpxGprsServerBackupAddress>(config).Value,
                            _memoryMapService.GetParam<CpxGprsServerBackupPortNumber>(config).Value)
                    });
                }
            }

            if (support.SmsMode)
            {
                var phoneNumber = _memoryMapService.GetParam<CpxPrimaryServerPhoneNumber>(config).Value;
                // SMS only needs its primary phone number to be set, and its backup server is
                // built even when its number is empty.
                var priority = GetChannelPriority<CpxSmsPriority>(config, 2, phoneNumber);
                if (priority > 0)
                {
                    _device.ChannelTypes.Add(new SmsModeChannel
                    {
                        Priority = priority,
                        PrimaryServer = new SmsModeServerBaseInfo { PhoneNumber = phoneNumber },
                        BackupServer = new SmsModeServerBaseInfo
                        {
                            PhoneNumber = _memoryMapService.GetParam<CpxBackupServerPhoneNumber>(config).Value
                        }
                    });
                }
            }

            if (support.Wifi)
            {
                var address = _memoryMapService.GetParam<CpxWiFiPrimaryServerAddress>(config).Value;
                var port = _memoryMapService.GetParam<CpxWiFiPrimaryServerPortNumber>(config).Value;
                var priority = GetChannelPriority<CpxWifiPriority>(config, 3, address, port);
                if (priority > 0)
                {
                    _device.ChannelTypes.Add(new WifiChannel
                    {
                        Priority = priority,
                        PrimaryServer = GetServer(true, address, port),
                        BackupServer = GetBackupServer(
                            _memoryMapService.GetParam<CpxWiFiBackupServerAddress>(config).Value,
                            _memoryMapService.GetParam<CpxWiFiBackupServerPortNumber>(config).Value)
                    });
                }
            }

            if (support.Ethernet)
            {
                var address = _memoryMapService.GetParam<CpxEthernetPrimaryServerAddress>(config).Value;
                var port = _memoryMapService.GetParam<CpxEthernetPrimaryServerPortNumber>(config).Value;
                var priority = GetChannelPriority<CpxEthernetPriority>(config, 4, address, port);
                if (priority > 0)
                {
                    _device.ChannelTypes.Add(new EthernetChannel
                    {
                        Priority = priority,
                        PrimaryServer = GetServer(true, address, port),
                        BackupServer = GetBackupServer(
                            _memoryMapService.GetParam<CpxEthernetBackupServerAddress>(config).Value,
                            _memoryMapService.GetParam<CpxEthernetBackupServerPortNumber>(config).Value)
                    });
                }
            }
        }

        /// <summary>
        /// The stored priority, or without channel priorities the default priority when every
        /// primary server field is set and 0 otherwise.
        /// </summary>
        private byte GetChannelPriority<T>(Config config, byte defaultPriority, params string[] primaryServer)
            where T : ByteParam
        {
            if (_device.Properties.Support.ChannelPriorities)
            {
                // With channel priorities the stored byte is returned as is; 0 makes the caller
                // leave the channel out.
                return _memoryMapService.GetParam<T>(config).Value;
            }

            // Without them every value must be non-empty: an address with an empty port gives 0,
            // so the channel is not added.
            return primaryServer.All(value => !string.IsNullOrEmpty(value)) ? defaultPriority : (byte)0;
        }

        /// <summary>
        /// A backup server is active when its address is set.
        /// </summary>
        private static ServerBaseInfo GetBackupServer(string address, string port)
        {
            // Only the address decides; an empty port still gives an active backup server.
            return GetServer(!string.IsNullOrEmpty(address), address, port);
        }

        private static ServerBaseInfo GetServer(bool isActive, string address, string port)
        {
            return new ServerBaseInfo
            {
                IsActive = isActive,
                Address = address,
                Port = port
            };
        }

        private IUser GetUser(uint userId)
        {
            // A user id with no match, including the unassigned id, gives the factory's unassigned
            // user.
            return _device.Users.FirstOrDefault(u => u.Id == userId) ?? UserFactory.GetUnassignedUser();
        }

        private IDictionary<short, bool> GetPartitions(uint options)
        {
            var partitions = new Dictionary<short, bool>();
            for (short partition = 0; partition < _device.Counts.Partitions; partition++)
            {
                // Every partition id up to Counts.Partitions gets an entry, disabled partitions
                // included.
                partitions.Add(partition, (options & (1u << (PartitionBitsOffset + partition))) != 0);
            }

            return partitions;
        }

        /// <summary>
        /// A new array is made on each read; AddRemoteController takes the first function whose
        /// Value equals the button byte.
        /// </summary>
        private static IEnumerable<UniversalValue> ButtonFunctions => new[]
        {
            ButtonFunction.Arm,
            ButtonFunction.Disarm,
            ButtonFunction.SilentAlarm,
            ButtonFunction.Alarm
        };
    }
}
