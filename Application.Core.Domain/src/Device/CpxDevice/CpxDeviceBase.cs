/*
 * Shared state of the control panel models. Every collection starts empty and the monitoring
 * events and smart-home configuration start fresh, so a blank panel serializes to JSON and reads
 * back into the same shape. Wireless output numbers continue after the wired ones: with 4 wired
 * outputs, wireless output id 0 is output number 5.
 */
using System.Collections.Generic;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Users;
using Application.Core.Jallanor.Domain.Configuration;

namespace Application.Core.Domain.Device.CpxDevice
{
    public abstract class CpxDeviceBase : Device, ICpxDevice
    {
        public ICollection<CpxPartition> Partitions { get; set; }
        public ICollection<RemoteController.RemoteController> RemoteControllers { get; set; }
        public ICollection<SmartDevice> SmartDevices { get; set; }
        public SmartHomeConfiguration SmartHomeConfiguration { get; set; }
        public ICollection<User> Users { get; set; }
        public ICollection<SmartTag.SmartTag> SmartTags { get; set; }
        public ICollection<WirelessOutput> WirelessOutputs { get; set; }
        public ICollection<WirelessInput> WirelessInputs { get; set; }
        public CpxMonitoringEvents MonitoringEvents { get; set; }

        protected CpxDeviceBase()
        {
            Partitions = new List<CpxPartition>();
            RemoteControllers = new List<RemoteController.RemoteController>();
            SmartDevices = new List<SmartDevice>();
            SmartHomeConfiguration = new SmartHomeConfiguration();
            Users = new List<User>();
            SmartTags = new List<SmartTag.SmartTag>();
            WirelessOutputs = new List<WirelessOutput>();
            WirelessInputs = new List<WirelessInput>();
            MonitoringEvents = new CpxMonitoringEvents();
        }

        public int WirelessOutputNumberToId(int outputNumber)
        {
            return outputNumber - Counts.WiredOutputs - 1;
        }

        public int WirelessOutputIdToNumber(int outputId)
        {
            return outputId + Counts.WiredOutputs + 1;
        }
    }
}
