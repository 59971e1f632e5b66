using System.Collections.Generic;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Jallanor.Domain.Configuration;

namespace Application.Core.Models.Emi
{
    /// <summary>
    /// Everything an EMI configuration file is written from. Type is the device type's name. The
    /// lists of wireless devices, smart devices and users and the smart home configuration are
    /// set for control panels only.
    /// </summary>
    public class EmiConfigInputModel
    {
        public string Firmware { get; set; }
        public string SerialNumber { get; set; }
        public string Type { get; set; }
        public Config Config { get; set; }
        /// <summary>
        /// The device reads and writes its users with the old SNAP commands.
        /// </summary>
        public bool UseBasicUsers { get; set; }
        /// <summary>
        /// The file also carries the configuration as JSON.
        /// </summary>
        public bool HasJsonConfiguration { get; set; }
        public List<WirelessDevice> WirelessDevices { get; set; }
        public List<SmartDevice> SmartDevices { get; set; }
        public ICollection<User> Users { get; set; }
        public SmartHomeConfiguration SmartHomeConfiguration { get; set; }
    }
}
