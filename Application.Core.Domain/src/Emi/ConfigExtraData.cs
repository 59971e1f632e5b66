using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Jallanor.Domain.Configuration;
using Application.Core.Services;

namespace Application.Core.Domain.Emi
{
    /// <summary>
    /// The devices and users a new device is built with besides its configuration, taken from an
    /// EMI file. Radio devices are made anew from their serial numbers, so each gets its model
    /// class; those the device type cannot use are left out and reported by LoadEmi.
    /// </summary>
    public class ConfigExtraData
    {
        public List<WirelessDevice> WirelessDevices { get; set; }

        public List<SmartDevice> SmartDevices { get; set; }

        public List<User> Users { get; set; }

        public bool UseBasicUsers { get; set; }

        public SmartHomeConfiguration SmartHomeConfiguration { get; set; }

        public ConfigExtraData()
        {
            WirelessDevices = new List<WirelessDevice>();
            SmartDevices = new List<SmartDevice>();
            Users = new List<User>();
        }

        /// <summary>
        /// Takes over the extra data of the file and returns the radio devices that are unknown or
        /// not available on the device type.
        /// </summary>
        public List<WirelessDevice> LoadEmi(DeviceType deviceType, EmiConfig emiConfig, IWirelessDeviceService wirelessDeviceService, ISmartDeviceService smartDeviceService)
        {
            var unsupported = new List<WirelessDevice>();
            var extraData = emiConfig?.ExtraData;
            if (extraData == null)
                return unsupported;

            foreach (var stored in extraData.WirelessDevices ?? new List<WirelessDevice>())
            {
                var device = wirelessDeviceService.GetDeviceInstance(stored.SerialNumber, stored.KeeloqCounter?.Sync, stored.KeeloqCounter?.Resync);
                if (device == null || !device.AvailableDevices.Contains(deviceType))
                {
                    unsupported.Add(stored);
                    continue;
                }

                device.Number = stored.Number;
                WirelessDevices.Add(device);
            }

            foreach (var stored in extraData.SmartDevices ?? new List<SmartDevice>())
            {
                var device = smartDeviceService.CreateSmartDeviceFromSections(smartDeviceService.GetWriteSections(stored));
                if (device != null)
                    SmartDevices.Add(device);
            }

            Users = (extraData.Users ?? new List<User>()).Select(u => (User)u.Clone()).ToList();
            UseBasicUsers = extraData.UseBasicUsers;
            SmartHomeConfiguration = extraData.JsonConfiguration?.SmartHomeConfiguration;

            return unsupported;
        }
    }
} // namespace Application.Core.Domain.Emi
