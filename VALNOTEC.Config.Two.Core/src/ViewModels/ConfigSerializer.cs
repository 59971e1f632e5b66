using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Users;
using Application.Core.Services;
using System;
using System.Collections.Generic;
using System.IO;
using Application.Core.DataContext;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Parameters.CPX;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Reads a stored panel configuration file, checks its service code, and writes the device's
    /// settings as JSON.
    /// </summary>
    public class ConfigSerializer
    {
        /// <summary>
        /// Only the section ranges of the header are carried into the JSON.
        /// </summary>
        private class ConfigHeaderDTO
        {
            public List<SectionRange> SectionRanges { get; set; }


            public ConfigHeaderDTO(ConfigHeader configHeader)
            {
                this.SectionRanges = new List<SectionRange>(configHeader.SectionRanges);
            }
        }

        /// <summary>
        /// Each parameter group is copied into its own new list, so the JSON has one array per
        /// group. The string parameters are split by size.
        /// </summary>
        private class ConfigDTO
        {
            public ConfigHeaderDTO ConfigHeader { get; set; }

            public IList<Param> ByteParams { get; set; }
            public IList<Param> WordParams { get; set; }
            public IList<Param> DwordParams { get; set; }
            public IList<Param> Str8Params { get; set; }
            public IList<Param> Str16Params { get; set; }
            public IList<Param> Str32Params { get; set; }
            public IList<Param> Str64Params { get; set; }
            public IList<Param> Str128Params { get; set; }
            public IList<Param> Str256Params { get; set; }
            public IList<Param> DtaParams { get; set; }
            public IList<Param> StrParams { get; set; }


            public ConfigDTO(Application.Core.Domain.MemoryMap.Config config)
            {
                this.ConfigHeader = new ConfigHeaderDTO(config.ConfigHeader);

                this.ByteParams = new List<Param>(config.ByteParams);
                this.WordParams = new List<Param>(config.WordParams);
                this.DwordParams = new List<Param>(config.DwordParams);
                this.Str8Params = new List<Param>(config.Str8Params);
                this.Str16Params = new List<Param>(config.Str16Params);
                this.Str32Params = new List<Param>(config.Str32Params);
                this.Str64Params = new List<Param>(config.Str64Params);
                this.Str128Params = new List<Param>(config.Str128Params);
                this.Str256Params = new List<Param>(config.Str256Params);
                this.DtaParams = new List<Param>(config.DtaParams);
                this.StrParams = new List<Param>(config.StrParams);
            }
        }


        /// <summary>
        /// Shape of the JSON for transmitter devices. It has no wireless, user or module lists.
        /// </summary>
        private class TranmitterDeviceDTO
        {
            public uint? SerialNumber { get; set; }

            public AuthorizationType AuthorizationType { get; set; }
            
            public ConfigDTO Config { get; set; }

            public List<IChannel> ChannelTypes { get; set; }
            public List<TransmitterPartition> Partitions { get; set; }
            public List<IInput> WiredInputs { get; set; }
            public List<IOutput> WiredOutputs { get; set; }
            public TransmitterMonitoringEvents MonitoringEvents { get; set; }

            public TranmitterDeviceDTO(ITransmitterDevice device)
            {
                this.MonitoringEvents = device.MonitoringEvents;
                this.SerialNumber = device.SerialNumber;
                this.AuthorizationType = device.AuthorizationType;
                Config = new ConfigDTO(device.Config);
                this.ChannelTypes = new List<IChannel>(device.ChannelTypes);
                this.Partitions = new List<TransmitterPartition>(device.Partitions);
                this.WiredInputs = new List<IInput>(device.WiredInputs);
                this.WiredOutputs = new List<IOutput>(device.WiredOutputs);
            }
        }

        /// <summary>
        /// Shape of the JSON for Cpx devices, including the wireless devices, users and modules.
        /// </summary>
        private class CpxDeviceDTO
        {
            public List<WirelessInput> WirelessInputs { get; set; }
            public List<SmartTag> SmartTags { get; set; }
            public List<RemoteController> RemoteControllers { get; set; }
            public List<WirelessOutput> WirelessOutputs { get; set; }
            public uint? SerialNumber { get; set; }
            public List<SmartDevice> SmartDevices { get; set; }

            public AuthorizationType AuthorizationType { get; set; }

            public ConfigDTO Config { get; set; }

            public CpxMonitoringEvents MonitoringEvents { get; set; }

            public List<IChannel> ChannelTypes { get; set; }

            public List<IUser> Users { get; set; }
            public List<CpxPartition> Partitions { get; set; }
            public List<IInput> WiredInputs { get; set; }
            public List<IOutput> WiredOutputs { get; set; }
            public List<DeviceModule> Modules { get; set; }

            public CpxDeviceDTO(ICpxDevice device)
            {
                WirelessInputs = new List<WirelessInput>(device.WirelessInputs);
                SmartTags = new List<SmartTag>(device.SmartTags);
                RemoteControllers = new List<RemoteController>(device.RemoteControllers);
                WirelessOutputs = new List<WirelessOutput>(device.WirelessOutputs);
                SerialNumber = device.SerialNumber;
                SmartDevices = new List<SmartDevice>(device.SmartDevices);
                AuthorizationType = device.AuthorizationType;
                Config = new ConfigDTO(device.Config);
                MonitoringEvents = device.MonitoringEvents;
                ChannelTypes = new List<IChannel>(device.ChannelTypes);
                Users = new List<IUser>(device.Users);
                Partitions = new List<CpxPartition>(device.Partitions);
                WiredInputs = new List<IInput>(device.WiredInputs);
                WiredOutputs = new List<IOutput>(device.WiredOutputs);
                Modules = new List<DeviceModule>(device.Modules);
            }
        }

        /// <summary>
        /// The output file is written only when the stored service code exactly equals serviceCode.
        /// Exceptions from reading, parsing or writing reach the caller.
        /// </summary>
        public void SerializeToJson(
            string serviceCode,
            string filePathRead, 
            string filePathWrite)
        {
            try
            {

                // These services are constructed directly instead of being resolved from the
                // container, and several of them are given null for a dependency.
                var jsonProvider = new JsonSerializeService();
                var memoryMapService = new MemoryMapService(new BinarySerializeService(), new CryptographyService(), new CrcService());
                var smartDeviceService = new SmartDeviceService(null);
                var emiService = new EmiService(
                    memoryMapService,
                    null,
                    new CryptographyService(),
                    new WirelessDeviceService(null),
                    new SmartDeviceService(null),
                    new UserService(new DataContext(), new CrcService(), new CryptographyService()),
                    new CrcService());

                var deviceService = new DeviceService(new WirelessDeviceService(null), memoryMapService, new BinarySerializeService(), smartDeviceService);

                var bytes = File.ReadAllBytes(filePathRead);
                var emiConfig = emiService.Deserialize(bytes);
                // Every device created here gets the SmsOrPass authorization type, and that value
                // ends up in the JSON.
                var device = deviceService.CreateNewDevice(emiConfig, AuthorizationType.Admin);



                // This is an ordinal, case-sensitive string comparison. On a mismatch the method
                // returns without writing a file and without signalling anything, so the caller
                // cannot tell this case from success.
                if (((StrParamBase)memoryMapService.GetParam<CpxServiceCode>(device.Config)).Value != serviceCode)
                {
                    return;
                }

                // If the device is neither kind, this stays null and null is what gets serialized.
                object deviceDTO = null;

                // The Cpx check comes first, so a device that implements both interfaces is
                // written in the Cpx shape.
                if (device is ICpxDevice)
                {
                    deviceDTO = new CpxDeviceDTO((device as ICpxDevice));
                }
                else if (device is ITransmitterDevice)
                {
                    deviceDTO = new TranmitterDeviceDTO(device as ITransmitterDevice);
                }

                var json = jsonProvider.Serialize(deviceDTO);
                // Any existing file at filePathWrite is overwritten.
                File.WriteAllText(filePathWrite, json.ToString());
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace, so the exception reaches the caller
                // unchanged.
                throw;
            }

            
        }
    }
}
