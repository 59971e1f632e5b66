using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.Ag.Models;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Device.CpxDevice.Models;
using Application.Core.Domain.Device.Transmitters.EpxDevices.Models;
using Application.Core.Domain.Device.Transmitters.LxDevices.Models;
using Application.Core.Domain.Device.Transmitters.PxDevices.Models;
using Application.Core.Domain.Device.Transmitters.WxDevices.Models;
using Application.Core.Domain.Emi;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Exceptions;
using Application.Core.Models;
using Application.Core.Services.DeviceBuilder;

namespace Application.Core.Factories
{
    /// <summary>
    /// Knows every device model: what each one supports is fixed by its class. Builds blank
    /// devices and devices filled from a configuration.
    /// </summary>
    public static class DeviceFactory
    {
        /// <summary>
        /// One instance of every model, supported ones first. A hardware description is matched
        /// against them in this order, so the more specific rule of two similar models comes
        /// first.
        /// </summary>
        public static IEnumerable<IDevice> AllDevices => new List<IDevice>
        {
            new Cpx200nb(),
            new Cpx230nwb(),
            new Cpx300w(),
            new Lx400xC(),
            new Epx400xC(),
            new Epx400a20cu(),
            new Epx400(),
            new Lx20b(),
            new Lx2nb(),
            new Lx3NB(),
            new LX30b(),
            new Px200nb(),
            new Wx2nb(),
            new Px100d(),
            new Px100n(),
            new Px200n(),
            new Lx10(),
            new Lx1nb(),
            new ActiveGuard()
        };

        /// <summary>
        /// A new, empty device of the model. A model the application does not support is given
        /// only with alsoUnsupported; otherwise, as for an unknown type,
        /// NotSupportedDeviceException is thrown.
        /// </summary>
        public static IDevice GetBlankDevice(DeviceType type, bool alsoUnsupported = false)
        {
            var device = AllDevices.FirstOrDefault(d => d.Type == type);
            if (device == null || (!device.Supported && !alsoUnsupported))
            {
                throw new NotSupportedDeviceException(type);
            }

            return device;
        }

        /// <summary>
        /// A device of the model filled from the configuration and, for control panels, from the
        /// data kept beside it.
        /// </summary>
        public static IDevice CreateDevice(DeviceBuilderBasicInputData inputData, Config config, DeviceType deviceType,
            ConfigExtraData configExtraData = null, bool allowUnsupported = false)
        {
            var device = GetBlankDevice(deviceType, allowUnsupported);

            switch (device)
            {
                case ITransmitterDevice transmitter:
                    return new TransmitterDeviceBuilder(inputData.MemoryMapService, transmitter)
                        .AddConfig(config)
                        .Build();
                case ICpxDevice cpx:
                    return new CpxDeviceBuilder(inputData, cpx)
                        .AddConfig(config)
                        .AddExtraData(configExtraData)
                        .Build();
                default:
                    device.Config = config;
                    return device;
            }
        }

        /// <summary>
        /// A device from what was read from it: its configuration, radio devices, users and smart
        /// home configuration.
        /// </summary>
        public static IDevice CreateDevice(DeviceBuilderBasicInputData inputData, CreateNewDeviceInputData inputModel)
        {
            return CreateDevice(inputData, inputModel.Config, inputModel.DeviceType, GetExtraData(inputModel));
        }

        /// <summary>
        /// As above, with the smart devices read over SNAP-L.
        /// </summary>
        public static IDevice CreateDevice(DeviceBuilderBasicInputData inputData, CreateNewDeviceInputData inputModel, ICollection<DeviceSnapL> devices)
        {
            var device = GetBlankDevice(inputModel.DeviceType);
            if (!(device is ICpxDevice cpx))
            {
                return CreateDevice(inputData, inputModel);
            }

            return new CpxDeviceBuilder(inputData, cpx)
                .AddConfig(inputModel.Config)
                .AddExtraData(GetExtraData(inputModel))
                .AddSnapLDevices(devices, inputData.SmartDeviceService)
                .Build();
        }

        private static ConfigExtraData GetExtraData(CreateNewDeviceInputData inputModel)
        {
            return new ConfigExtraData
            {
                WirelessDevices = inputModel.Detectors
                    .Concat(inputModel.Keypads)
                    .Concat(inputModel.Sirens)
                    .Concat(inputModel.RemoteControllers)
                    .Concat(inputModel.SmartTags)
                    .Where(d => d != null)
                    .ToList(),
                Users = inputModel.Users?.ToList() ?? new List<Domain.Users.User>(),
                SmartHomeConfiguration = inputModel.SmartHomeConfiguration
            };
        }
    }
}
