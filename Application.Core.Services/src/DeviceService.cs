using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Device.CpxDevice.Models;
using Application.Core.Domain.Device.Transmitters.EpxDevices.Models;
using Application.Core.Domain.Device.Transmitters.PxDevices.Models;
using Application.Core.Domain.Device.Transmitters.WxDevices.Models;
using Application.Core.Domain.Emi;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Domain.WirelessDevices.RemoteControllers.Models;
using Application.Core.Exceptions;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Services.DeviceBuilder;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.Jallanor.Domain.Scenes;
using Application.Core.Utils;
using Converters = Application.Core.Utils.Converters;

namespace Application.Core.Services
{
    /// <summary>
    /// Creates, identifies and clones devices, and keeps their configuration in line with imported
    /// monitoring channels and events.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        private readonly IWirelessDeviceService _wirelessDeviceService;
        private readonly IMemoryMapService _memoryMapService;
        private readonly IBinarySerializeService _serializeService;
        private readonly ISmartDeviceService _smartDeviceService;

        public DeviceService(IWirelessDeviceService wirelessDeviceService, IMemoryMapService memoryMapService, IBinarySerializeService serializeService, ISmartDeviceService smartDeviceService)
        {
            _wirelessDeviceService = wirelessDeviceService;
            _memoryMapService = memoryMapService;
            _serializeService = serializeService;
            _smartDeviceService = smartDeviceService;
        }

        public IDevice CreateNewDevice(EmiConfig emiConfig, AuthorizationType authorizationType, bool allowUnsupported = false)
        {
            var deviceType = GetDeviceType(emiConfig.Config);

            var configExtraData = new ConfigExtraData();
            configExtraData.LoadEmi(deviceType, emiConfig, _wirelessDeviceService, _smartDeviceService);
            // This stays null when the EMI has no extra data or no JSON configuration.
            configExtraData.SmartHomeConfiguration = emiConfig.ExtraData?.JsonConfiguration?.SmartHomeConfiguration;

            IDevice newDevice = DeviceFactory.CreateDevice(GetDeviceBuilderBasicInputData(), emiConfig.Config, deviceType, configExtraData, allowUnsupported);
            newDevice.AuthorizationType = authorizationType;
            return newDevice;
        }
        
        public IDevice CreateNewDeviceWithImport(Config config, EmiConfig emiConfigToImport, AuthorizationType authorizationType,
            out List<WirelessDevice> unsupportedDevices)
        {
            var deviceType = GetDeviceType(config);

            ConfigExtraData configExtraData = new ConfigExtraData();
            // The EMI extra data is loaded before the merge, and the wireless devices it reports
            // as unsupported are returned through unsupportedDevices.
            var info = configExtraData.LoadEmi(deviceType, emiConfigToImport, _wirelessDeviceService, _smartDeviceService);
            var inputData = GetDeviceBuilderBasicInputData();

            // Merge changes the caller's config in place, and the merged config is what the new
            // device is built from.
            config.Merge(emiConfigToImport.Config, false);

            IDevice newDevice = DeviceFactory.CreateDevice(inputData, config, deviceType, configExtraData) ;
            unsupportedDevices = info;
            newDevice.AuthorizationType = authorizationType;
            return newDevice;
        }
        
        public IDevice CreateNewDevice(Config config, bool allowUnsupported = false)
        {
            var deviceType = GetDeviceType(config);
            
            var device = DeviceFactory.CreateDevice(GetDeviceBuilderBasicInputData(), config, deviceType);

            if (device is ICpxDevice cpx)
            {
                // A CPX device is created with an administrator user, sized by the partition count
                // and the user code length stored in the config.
                var cpxUserCodeLengthParam = _memoryMapService.GetParam<CpxUserCodeLength>(config);

                var userCodeLength = cpxUserCodeLengthParam.Value;
                cpx.Users.Add(UserFactory.GetAdministrator(device.Counts.Partitions, userCodeLength));
            }
            
            return device;
        }

        public IDevice CreateNewDevice(CreateNewDeviceInputData inputModel)
        {
            var device = DeviceFactory.CreateDevice(GetDeviceBuilderBasicInputData(), inputModel);

            device.SerialNumber = inputModel.SerialNumber;
            device.Firmware = inputModel.Firmware;
            device.Hardware = inputModel.Hardware;
            device.AuthorizationType = inputModel.AuthorizationType;

            return device;
        }

        public IDevice CreateNewDevice(DeviceType type)
        {
            return DeviceFactory.GetBlankDevice(type, true);
        }

        public IDevice CreateNewDevice(CreateNewDeviceInputData inputModel, ICollection<DeviceSnapL> devices)
        {
            var device = DeviceFactory.CreateDevice(GetDeviceBuilderBasicInputData(), inputModel, devices);

            device.SerialNumber = inputModel.SerialNumber;
            device.Firmware = inputModel.Firmware;
            device.Hardware = inputModel.Hardware;
            device.AuthorizationType = inputModel.AuthorizationType;

            return device;
        }

        public DeviceType GetDeviceType(Config config)
        {
                 // The device type is read from the CpxDeviceType parameter for every config and
                 // cast without checking that the value is defined.
                 uint type = (uint)_memoryMapService.GetParam<CpxDeviceType>(config).Type;
                 return (DeviceType)type;
        }

        public DeviceType GetDeviceTypeUsingBasicInfo(string strProdId, string strProdVer,      string strSoftModules, string strFlash) 
        {
            // Any missing identifier gives DeviceType.None. Unlike the uint overload, this lookup
            // includes unsupported devices.
            if ((strProdId == null) || (strProdVer == null) || (strSoftModules == null) || (strFlash == null))
                return DeviceType.None;

            var device = GetDeviceUsingBasicInfo(Converters.HexToUInt(strProdId), Converters.HexToUInt(strProdVer), Converters.HexToUInt(strSoftModules), Converters.HexToUInt(strFlash), true);

            if (device != null)
                return device.Type;

            return DeviceType.None;
        }
        public  DeviceType GetDeviceTypeUsingBasicInfo(uint prodId, uint prodVer,      uint softModules, uint flash) 
        {
            return GetDeviceUsingBasicInfo(prodId, prodVer, softModules, flash, false)?.Type ?? DeviceType.None;
        }
        
        /// <summary>
        /// Returns DeviceType.None for null or unrecognized input, because every exception is
        /// caught.
        /// </summary>
        public DeviceType GetDeviceTypeFromString(string device)
        {
            try
            {
                // These display names are matched before the enum parse because they do not match
                // enum member names.
                if (device.ToLowerInvariant().Equals("active guard"))
                {
                    return DeviceType.ActiveGuard;
                }
                
                if (device.ToLowerInvariant().Equals("active track"))
                {
                    return DeviceType.ActiveTrack;
                }
                
                if (device.ToLowerInvariant().Equals("active track 2"))
                {
                    return DeviceType.ActiveTrack2;
                }
                
                if (device.ToLowerInvariant().Equals("active track basic+"))
                {
                    return DeviceType.ActiveTrackBP;
                }
                
                if (device.ToLowerInvariant().Equals("gd30.2"))
                {
                    return DeviceType.GD30v2;
                }
                

                // Case-insensitive enum parse. A numeric string parses to that value even if no
                // member is defined for it.
                return (DeviceType)Enum.Parse(typeof(DeviceType), device, true);
            }
            catch
            {
                return DeviceType.None;
            }
        }

        public IDevice GetDeviceUsingBasicInfo(string strProdId, string strProdVer,      string strSoftModules, string strFlash, bool alsoUnsupported = false) 
        {
            IDevice device = null;

            try
            {
                // A parse failure in any identifier is swallowed, and the method then returns
                // null.
                device = GetDeviceUsingBasicInfo(Converters.HexToUInt(strProdId), Converters.HexToUInt(strProdVer), Converters.HexToUInt(strSoftModules), Converters.HexToUInt(strFlash), alsoUnsupported);   
            }
            catch { }

            return device;
        }
        /// <summary>
        /// Returns null when no device matches. Unsupported definitions are considered only when
        /// alsoUnsupported is true.
        /// </summary>
        public IDevice GetDeviceUsingBasicInfo(uint prodId, uint prodVer,      uint softModules, uint flash, bool alsoUnsupported = false) 
        {
            IDevice device = null;

            var hardware = new DeviceHardware(prodId, prodVer, softModules, flash);

            // The first device in AllDevices order whose hardware matches wins. If two definitions
            // match the same identifiers, their order decides the result.
            foreach (IDevice d in DeviceFactory.AllDevices)
            {
                if ((d.Supported || alsoUnsupported) && d.Properties.Hardware.Matches(hardware))
                {
                    // A fresh instance of the matched type is returned rather than the shared
                    // factory entry, so callers may modify it. The type needs a parameterless
                    // constructor.
                    device = (IDevice)Activator.CreateInstance(d.GetType());
                    break;
                }
            }

            return device;
        }

        /// <summary>
        /// Versions 0 and 1 use 1024-byte pages and version 2 uses 4096. Any other version returns
        /// 0, which callers must treat as unsupported.
        /// </summary>
        public UInt32 GetEfifoSyslogPageSize(int efifoVersion)
        {
               switch (efifoVersion)
            {
                case 0x00:
                case 0x01:
                       return (UInt32)(1 * 1024); // Standard 1 K Page

                case 0x02:
                       return (UInt32)(4 * 1024); // Large 4K Page
                                 
                default:
                       return (UInt32)(0);         // No Page, so fail    
            }
        }
        
        public void Synchronize(IDevice originalDevice, IObservableDevice observableDevice)
        {
            // If either device is null, nothing happens.
            if (originalDevice == null || observableDevice == null)
            {
                return;
            }

            // Channels are replaced before events are rebuilt.
            SynchronizeMonitoringChannels(originalDevice, observableDevice);
            SynchronizeMonitoringEvents(originalDevice, observableDevice);
        }

        /// <summary>
        /// Produces a device whose collections hold cloned items, so edits to the clone do not
        /// reach baseDevice. Only CPX and transmitter types get their type-specific collections
        /// copied.
        /// </summary>
        public IDevice GetDeviceClone(IDevice baseDevice)
        {
            var device = DeviceFactory.GetBlankDevice(baseDevice.Type, false);

            device.AuthorizationType = baseDevice.AuthorizationType;
            device.ChannelTypes = baseDevice.ChannelTypes.Select(e => e.Clone() as IChannel).ToList();
            // The config is copied through a memory-map serialize and deserialize round trip, so
            // the clone shares no parameter objects with the base device.
            device.Config = GetConfigClone(baseDevice.Config);
            device.Modules = new DeviceModules(baseDevice.Modules);
            device.SerialNumber = baseDevice.SerialNumber;

            if (device is ICpxDevice cpxDevice && baseDevice is ICpxDevice baseDeviceCpx)
            {
                // CPX monitoring events are deep copied by a binary serialize and deserialize
                // round trip rather than by Clone.
                var serialized = _serializeService.Serialize(baseDeviceCpx.MonitoringEvents, true, true);
                cpxDevice.MonitoringEvents = _serializeService.Deserialize<CpxMonitoringEvents>(serialized, true);

                cpxDevice.Partitions = baseDeviceCpx.Partitions.Select(e => e.Clone() as CpxPartition).ToList();
                cpxDevice.RemoteControllers = ReadRemoteControllersWithExtraButtons(baseDeviceCpx.RemoteControllers.Select(e => e.Clone() as Domain.RemoteController.RemoteController).ToList());
                cpxDevice.SmartDevices = baseDeviceCpx.SmartDevices.Select(e => e.Clone() as SmartDevice).ToList();
                cpxDevice.SmartTags = baseDeviceCpx.SmartTags.Select(e => e.Clone() as SmartTag).ToList();
                cpxDevice.Users = baseDeviceCpx.Users.Select(e => e.Clone() as User).ToList();
                cpxDevice.WirelessInputs = baseDeviceCpx.WirelessInputs.Select(e => e.Clone() as WirelessInput).ToList();
                cpxDevice.WirelessOutputs = baseDeviceCpx.WirelessOutputs.Select(e => e.Clone() as WirelessOutput).ToList();
                cpxDevice.SmartHomeConfiguration.Scenes =  baseDeviceCpx.SmartHomeConfiguration.Scenes.Select(e => e.Clone() as IJallanorScene).ToList();
                cpxDevice.SmartHomeConfiguration.Rules = baseDeviceCpx.SmartHomeConfiguration.Rules.Select(e => e.Clone() as IJallanorRule).ToList();
                cpxDevice.SmartHomeConfiguration.Version = Functions.StringClone(baseDeviceCpx.SmartHomeConfiguration.Version, false);
            }
            else if (device is ITransmitterDevice transmitterDevice && baseDevice is ITransmitterDevice baseDeviceTransmitter)
            {
                transmitterDevice.Partitions = baseDeviceTransmitter.Partitions.Select(e => e.Clone() as TransmitterPartition).ToList();
                transmitterDevice.MonitoringEvents = baseDeviceTransmitter.MonitoringEvents.Clone() as TransmitterMonitoringEvents;
            }

            // Wired inputs and outputs are copied for every device type, after the type-specific
            // branches.
            device.WiredInputs = baseDevice.WiredInputs.Select(e => e.Clone() as IInput).ToList();
            device.WiredOutputs = baseDevice.WiredOutputs.Select(e => e.Clone() as IOutput).ToList();

            return device;
        }

        private ICollection<Domain.RemoteController.RemoteController> ReadRemoteControllersWithExtraButtons(List<Domain.RemoteController.RemoteController> remoteControllers)
        {
            foreach (var remoteController in remoteControllers)
            {
                if (remoteController.WirelessDevice is Rc30RemoteController rc30)
                {
                    // The last button function becomes the RC30 extra button. An empty
                    // ButtonFunctions array throws here.
                    var ordinalFunction = remoteController.ButtonFunctions[remoteController.ButtonFunctions.Length - 1];

                    rc30.ExtraButtonsFunctions = new[] { ordinalFunction };
                }
            }

            return remoteControllers;
        }

        public IList<IDevice> GetAllSupportedDevices()
        {
            IList<IDevice> ret = new List<IDevice>();

            // The factory's shared instances are returned, not copies.
            foreach (var device in DeviceFactory.AllDevices)
            {
                if (device.Supported)
                {
                    ret.Add(device);
                }
            }

            return ret;
        }

        public IDevice DeserializeDevice(DeviceType selectedDeviceType, string blankContent)
        {
            // Blank device content is read as JSON with its own serializer, not with the injected
            // binary serializer.
            var serializeService = new JsonSerializeService();

            switch (selectedDeviceType)
            {
                case DeviceType.CPX300W:
                    return serializeService.Deserialize<Cpx300w>(blankContent);
                case DeviceType.CPX200NB:
                    return serializeService.Deserialize<Cpx200nb>(blankContent);
                case DeviceType.CPX230NWB:    
                    return serializeService.Deserialize<Cpx230nwb>(blankContent);
                case DeviceType.EPX400:
                    return serializeService.Deserialize<Epx400>(blankContent);
                 case DeviceType.EPX400XC:
                     return serializeService.Deserialize<Epx400xC>(blankContent);
                 case DeviceType.LX400XC:
                     return serializeService.Deserialize<Lx400xC>(blankContent);
                case DeviceType.EPX400A20CU:
                    return serializeService.Deserialize<Epx400a20cu>(blankContent);
                case DeviceType.LX20B:
                    return serializeService.Deserialize<Lx20b>(blankContent);
                case DeviceType.LX2NB:
                    return serializeService.Deserialize<Lx2nb>(blankContent);
                case DeviceType.LX3NB:
                    return serializeService.Deserialize<Lx3NB>(blankContent);
                case DeviceType.LX30B:
                    return serializeService.Deserialize<LX30b>(blankContent);
                case DeviceType.PX200NB:
                    return serializeService.Deserialize<Px200nb>(blankContent);
                case DeviceType.WX2NB:
                    return serializeService.Deserialize<Wx2nb>(blankContent);
                // Types without a blank-content mapping throw NotSupportedDeviceException, even
                // when DeviceFactory knows them.
                default:
                    throw new NotSupportedDeviceException(selectedDeviceType);
            }
        }

        /// <summary>
        /// Synchronize device monitoring events with observable device monitoring events.
        /// </summary>
        /// <param name="originalDevice">Base device<see cref="IDevice"/></param>
        /// <param name="observableDevice">Device to import<see cref="IObservableDevice"/></param>
        public void SynchronizeMonitoringEvents(IDevice originalDevice, IObservableDevice observableDevice)
        {
            if (originalDevice is ICpxDevice cpx &&
                observableDevice is ICpxObservableDevice observableCpx)
            {
                // The events are rebuilt from the observable groups before serializing, so the
                // stored DTA data reflects the new events and not the old ones.
                cpx.MonitoringEvents = EventsFactory.GetCpxMonitoringEvents(observableCpx.MonitoringEventGroups);

                var serializedEvents = _serializeService.Serialize(cpx.MonitoringEvents, true, true);
                // All existing DTA parameters are dropped, and the serialized CPX events become
                // the only one, with id 0.
                originalDevice.Config.DtaParams.Clear();

                var paramDta = new DtaParam(0);
                paramDta.SetValue(new DtaParamInPool()
                {
                    AllocatedBytes = serializedEvents.Length,
                    UsedBytes = serializedEvents.Length,
                    Data = serializedEvents,
                });

                originalDevice.Config.DtaParams.Add(paramDta);
            }
            else if (originalDevice is ITransmitterDevice transmitter &&
                     observableDevice is ITransmitterObservableDevice observableTransmitter)
            {
                var config = transmitter.Config;

                var systemEventsParam = _memoryMapService.GetDtaParam<TransmitterEventList>(config, false);
                var systemEventMessages = _memoryMapService.GetDtaParam<TransmitterEventMessages>(config, false);
                var systemEventMessageNumber = _memoryMapService.GetDtaParam<TransmitterEventStatus>(config, false);
                var smsNotifications =
                    _memoryMapService.GetDtaParam<TransmitterEventSmsNotificationsDtaParam>(config, false);
                var monitoringEvents = _memoryMapService.GetDtaParam<TransmitterEventMonitoring>(config, false);
                var phoneNumbers = _memoryMapService.GetDtaParam<TransmitterEventPhoneNumbers>(config, false);
                
                TransmitterDescriptionOfEventsDtaParam monitoringDescriptionInfo = null;
                if (transmitter.Properties.Support.SiaIpDc09)
                {
                    monitoringDescriptionInfo = _memoryMapService.GetDtaParam<TransmitterDescriptionOfEventsDtaParam>(config, false);
                    // The descriptions are cleared before the loop, so after synchronizing they
                    // hold only the events from the observable device, at their event-list
                    // positions.
                    monitoringDescriptionInfo.Messages.Clear();
                }

                transmitter.MonitoringEvents = EventsFactory.GetTransmitterMonitoringEvents(observableTransmitter);

                // Phone numbers and messages are replaced as a whole, not merged, so entries that
                // are absent from the rebuilt events are removed from the configuration.
                phoneNumbers.Messages.Clear();
                foreach (var t in transmitter.MonitoringEvents.PhoneNumbers)
                {
                    phoneNumbers.Messages.Add(t);
                }

                _memoryMapService.SetDtaParam(config, phoneNumbers, true);

                systemEventMessages.Messages.Clear();
                foreach (var t in transmitter.MonitoringEvents.Messages)
                {
                    systemEventMessages.Messages.Add(t);
                }

                _memoryMapService.SetDtaParam(config, systemEventMessages, true);

                foreach (TransmitterMonitoringEvent evt in transmitter.MonitoringEvents.Events)
                {
                    // An event is matched by both type and number. Without a match it is appended,
                    // so its index is the new last position.
                    var monitoringEvent = systemEventsParam.Events.FirstOrDefault(ev =>
                        ev.EventType == evt.EventType && ev.EventNumber == evt.Number);
                    int paramEventIndex = 0;

                    if (monitoringEvent == null)
                    {
                        var eventToCreate = new MonitoringEventBase()
                        {
                            EventNumber = evt.Number,
                            EventType = evt.EventType,
                        };

                        systemEventsParam.Events.Add(eventToCreate);
                        paramEventIndex = systemEventsParam.Events.Count - 1;
                    }
                    else
                    {
                        paramEventIndex = systemEventsParam.Events.IndexOf(monitoringEvent);
                    }
                    
                    // Index paramEventIndex ties each event in systemEventsParam.Events to the
                    // entry at the same position in the monitoring, SMS notification, status
                    // message number and description lists, so these lists must keep the same
                    // order as the event list.
                    while (monitoringEvents.MonitoringEvents.Count <= paramEventIndex)
                    {
                        monitoringEvents.MonitoringEvents.Add(new TransmitterEventMonitoring.TransmitterEventMonitoringEvent());
                    }
                    
                    var monitoringEventInfo = monitoringEvents.MonitoringEvents.ElementAt(paramEventIndex);
                    monitoringEventInfo.IsCellularNetwork = evt.IsCellularNetworkMonitoring;
                    monitoringEventInfo.IsEthernet = evt.IsEthernetMonitoring;
                    monitoringEventInfo.IsSms = evt.IsSmsMonitoring;
                    monitoringEventInfo.IsSkipInitialState = evt.IsSkipInitialStateInMonitoring;

                    // Pad the list up to this index with empty notification sets so that ElementAt
                    // below finds a slot. For example, at index 3 with two entries, two blank sets
                    // are added.
                    while (smsNotifications.Notifications.Count <= paramEventIndex)
                    {
                        smsNotifications.Notifications.Add(new TransmitterEventSmsNotifications { Notifications = new List<TransmitterEventSmsNotification>() });
                    }

                    smsNotifications.Notifications.ElementAt(paramEventIndex).Notifications = evt.SmsNotifications;

                    // Pad with message number 0 up to this index so the indexed assignment below
                    // stays in range.
                    while (systemEventMessageNumber.MessageNumbers.Count <= paramEventIndex)
                    {
                        systemEventMessageNumber.MessageNumbers.Add(0);
                    }

                    systemEventMessageNumber.MessageNumbers[paramEventIndex] = evt.StatusMessageIndex;

                    if (transmitter.Properties.Support.SiaIpDc09)
                    {
                        // Pad with empty descriptions up to this index. Events whose slot is only
                        // padded keep an empty SIA DC-09 description.
                        while (monitoringDescriptionInfo.Messages.Count <= paramEventIndex)
                        {
                            monitoringDescriptionInfo.Messages.Add(string.Empty);
                        }

                        monitoringDescriptionInfo.Messages[paramEventIndex] = evt.SiaDc09DescriptionOnEvent;
                    }
                }

                // The parameters are written back only after every event has been placed, so all
                // lists are stored with matching lengths.
                _memoryMapService.SetDtaParam(config, monitoringEvents, true);
                _memoryMapService.SetDtaParam(config, systemEventMessageNumber, true);
                _memoryMapService.SetDtaParam(config, systemEventsParam, true);
                _memoryMapService.SetDtaParam(config, smsNotifications, true);

                if (transmitter.Properties.Support.SiaIpDc09)
                {
                    _memoryMapService.SetDtaParam(config, monitoringDescriptionInfo, true);
                }
            }
        }

        private void SynchronizeMonitoringChannels(IDevice originalDevice, IObservableDevice observableDevice)
        {
            // ChannelTypes is replaced by clones, so later edits on the observable device are not
            // reflected in the original.
            originalDevice.ChannelTypes = new ObservableCollection<IChannel>(observableDevice.MonitoringChannels.Select(c => c.Clone() as IChannel));
        }

        private Config GetConfigClone(Config backupConfig)
        {
            var serializedConfig = _memoryMapService.Serialize(backupConfig, 0);

            return _memoryMapService.Deserialize(serializedConfig, false, DeviceType.None);
        }
        
        /// <summary>
        /// Get required modules used by a device configuration object.
        /// </summary>
        /// <remarks>
        /// Will evaluate: Cellular, Ethernet and Wi-Fi modules, RF868 and LTE radio modules.
        /// </remarks>
        /// <param name="device">The device configuration for analisys</param>
        /// <returns>A list with the required modules for the configuration</returns>
        public DeviceModules GetConfigRequiredModules(IDevice device)
        {
            var requiredModules = new DeviceModules();
            
            // An SMS or GSM channel needs the cellular module. Each channel type adds its module
            // at most once here.
            if (device.ChannelTypes.Any(c => 
                c.Type == ChannelType.Sms || c.Type == ChannelType.CellularNetwork) )
            {
                requiredModules.Add(DeviceModule.GSM_MODEM);
            }
            
            if (device.ChannelTypes.Any(c => 
                    c.Type == ChannelType.Ethernet) )
            {
                requiredModules.Add(DeviceModule.ETH_PHY);
            }
            
            if (device.ChannelTypes.Any(c => 
                c.Type == ChannelType.Wifi) )
            {
                requiredModules.Add(DeviceModule.WIFI_MODEM);
            }
            
            if (device is ICpxDevice cpxDevice)
            {
                // Check for wireless

                var wirelessDevices = 
                    cpxDevice.SmartTags.Select(s => s.WirelessDevice) 
                        .Concat(cpxDevice.RemoteControllers.Select(r => r.WirelessDevice))
                        .Concat(cpxDevice.WirelessInputs.Select(wi => wi.WirelessDevice))
                        .Concat(cpxDevice.WirelessOutputs.Select(wo => wo.WirelessDevice));
                
                // check RF868
                if (wirelessDevices.Any(d => d.RadioType == RadioType.RadioFrequency868))
                {
                    requiredModules.Add(DeviceModule.RADIO_868);
                }
                
                // check LTE
                if (wirelessDevices.Any(d => d.RadioType == RadioType.LowerThanEnergy))
                {
                    requiredModules.Add(DeviceModule.LTE);
                }
            }

            return requiredModules;
        }

        /// <summary>
        /// Checks whether the required modules are missing based on the device required modules and actual device modules
        /// </summary>
        /// <returns> If the required modules are missing it returns false, else true</returns>
        public bool CheckConfigRequiredModules(IDevice configDevice, IDevice connectedDevice)
        {
            var isValidDevice = true;
            // Devices without extension module support always pass, because there is nothing to
            // compare.
            if (connectedDevice.Properties.Support.ExtensionModules)
            {
                var requiredModules = GetConfigRequiredModules(configDevice);
                // Valid only if every module required by the configuration is present on the
                // connected device.
                isValidDevice = connectedDevice.Modules.ContainsAll(requiredModules);
            }
            
            return isValidDevice;
        }

        /// <summary>
        /// Map the DeviceServices into the DeviceBuilderBasicInput Data
        /// </summary>
        private DeviceBuilderBasicInputData GetDeviceBuilderBasicInputData()
        {
            return new DeviceBuilderBasicInputData()
            {
                MemoryMapService = _memoryMapService,
                SerializeService = _serializeService,
                SmartDeviceService = _smartDeviceService,
                WirelessDeviceService = _wirelessDeviceService
            };
        }
    }
}
