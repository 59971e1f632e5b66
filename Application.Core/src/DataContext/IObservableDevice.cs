/*
 * Declares the editable state of the open device that views bind to: its type and counts,
 * collections of users, partitions, inputs, outputs, wireless and smart devices, and monitoring
 * channels and event groups, plus flags. The free-number services read Counts for the upper bound
 * and the collections for the ids already taken.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Models;

namespace Application.Core.DataContext
{
    /// <summary>
    /// Editable copy of the open device's setup that the views bind to.
    /// </summary>
    public interface IObservableDevice
    {
        DeviceType Type { get; set; }
        /// <summary>
        /// Upper bounds per kind. The services pass these values as the number of candidate ids,
        /// e.g. WiredOutputs for wired outputs.
        /// </summary>
        DeviceCounts Counts { get; set; }
        MonitoringStationProtocolType ProtocolType { get; set; }
        ObservableCollection<IChannel> MonitoringChannels { get; set; }
        ObservableCollection<IUser> Users { get; set; }
        ObservableCollection<IPartition> Partitions { get; set; }
        ObservableCollection<IInput> WiredInputs { get; set; }
        ObservableCollection<IWirelessInput> WirelessInputs { get; set; }
        /// <summary>
        /// WiredOutputService counts an id as taken when an output here has it or a smart-device
        /// output in SmartDevices uses it as LineOut.
        /// </summary>
        ObservableCollection<IOutput> WiredOutputs { get; set; }
        ObservableCollection<ICpxWirelessOutput> WirelessOutputs { get; set; }
        ObservableCollection<ISmartTag> SmartTags { get; set; }
        ObservableCollection<ISmartDevice> SmartDevices { get; set; }
        ObservableCollection<IRemoteController> RemoteControllers { get; set; }
        MonitoringEventGroupsModel MonitoringEventGroups { get; set; }
        bool IsDualSim { get; set; }
        DeviceSupportedProperties Support { get; set; }
        bool ConfigurationWasChanged { get; set; }
        int AccessCodeLength { get; set; }
        IEnumerable<WirelessDevice> AllWirelessDevices { get; }
    }
}
