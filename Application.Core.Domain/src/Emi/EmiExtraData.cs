using System.Collections.Generic;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;

namespace Application.Core.Domain.Emi
{
    /// <summary>
    /// What an EMI file of a control panel holds besides the configuration: its radio devices,
    /// smart devices and users, and the JSON part when the file has one.
    /// </summary>
    public class EmiExtraData
    {
        public List<WirelessDevice> WirelessDevices { get; set; }

        public List<SmartDevice> SmartDevices { get; set; }

        public List<User> Users { get; set; }

        /// <summary>
        /// The device reads and writes its users with the old SNAP commands.
        /// </summary>
        public bool UseBasicUsers { get; set; }

        public EmiJsonConfiguration JsonConfiguration { get; set; }

        public EmiExtraData()
        {
            WirelessDevices = new List<WirelessDevice>();
            SmartDevices = new List<SmartDevice>();
            Users = new List<User>();
        }
    }
} // namespace Application.Core.Domain.Emi
