/*
 * Declares the ways a device model is made: from a configuration file (EmiConfig), from a Config
 * read from a panel, from input data, from a bare DeviceType, or from the numbers a panel reports.
 * It also covers cloning, synchronizing an observable copy, and checking required modules.
 */
using System.Collections.Generic;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Emi;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.Snap;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Models;

namespace Application.Core.Services
{
    /// <summary>
    /// Creates, identifies and clones devices.
    /// </summary>
    public interface IDeviceService
    {
        /// <summary>
        /// allowUnsupported defaults to false in both overloads that take it.
        /// </summary>
        IDevice CreateNewDevice(EmiConfig emiConfig, AuthorizationType authorizationType, bool allowUnsupported = false);
        /// <summary>
        /// Unlike the other overloads, this one hands back a list of unsupported wireless devices
        /// through its out parameter.
        /// </summary>
        IDevice CreateNewDeviceWithImport(Config config, EmiConfig emiConfigToImport, AuthorizationType authorizationType, out List<WirelessDevice> unsupportedDevices);
        IDevice CreateNewDevice(Config config, bool allowUnsupported = false);
        IDevice CreateNewDevice(CreateNewDeviceInputData inputModel);
        IDevice CreateNewDevice(DeviceType type);
        IDevice CreateNewDevice(CreateNewDeviceInputData inputModel, ICollection<DeviceSnapL> devices);
        DeviceType GetDeviceType(Config config);
        DeviceType GetDeviceTypeFromString(string device);
        IDevice GetDeviceUsingBasicInfo(uint prodId, uint prodVer, uint softModules, uint flash, bool alsoUnsupported = false);
        void Synchronize(IDevice originalDevice, IObservableDevice observableDevice);
        IDevice GetDeviceClone(IDevice baseDevice);
        IList<IDevice> GetAllSupportedDevices();
        IDevice DeserializeDevice(DeviceType selectedDeviceType, string blankContent);
        DeviceModules GetConfigRequiredModules(IDevice device);
        /// <summary>
        /// Argument order matters: the configuration's device comes first and the connected device
        /// second.
        /// </summary>
        bool CheckConfigRequiredModules(IDevice configDevice, IDevice connectedDevice);
    }
}
