using Application.Core.Domain.Monitoring;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Jallanor.Domain.Configuration;
using System.Collections.Generic;
using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Inputs;

namespace Application.Core.Domain.Device.CpxDevice
{
    /// <summary>
    /// Control panel with partitions, users, remote controllers, smart devices and tags, wireless
    /// inputs and outputs, and panel monitoring events.
    /// </summary>
    public interface ICpxDevice : IDevice
    {
        ICollection<CpxPartition> Partitions { get; set; }
        ICollection<RemoteController.RemoteController> RemoteControllers { get; set; }
        ICollection<SmartDevice> SmartDevices { get; set; }
        SmartHomeConfiguration SmartHomeConfiguration { get; set; }
        ICollection<User> Users { get; set; }
        ICollection<SmartTag.SmartTag> SmartTags { get; set; }
        ICollection<WirelessOutput> WirelessOutputs { get; set; }
        /// <summary>
        /// Convert between a wireless output's number and its id, which this interface keeps as
        /// separate values.
        /// </summary>
        int WirelessOutputNumberToId(int outputNumber);
        int WirelessOutputIdToNumber(int outputId);
        ICollection<WirelessInput> WirelessInputs { get; set; }
        CpxMonitoringEvents MonitoringEvents { get; set; }
    }
} // namespace Application.Core.Domain.Device.CpxDevice
