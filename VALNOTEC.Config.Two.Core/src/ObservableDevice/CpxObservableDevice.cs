using Application.Core.DataContext;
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
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Jallanor.Domain.Configuration;
using Application.Core.Jallanor.Domain.Scenes;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ObservableDevice
{
    /// <summary>
    /// Editable copy of a panel's setup for the configuration tool; each list is an
    /// ObservableCollection so bound views see items being added or removed.
    /// </summary>
    public class CpxObservableDevice : ICpxObservableDevice
    {
        public DeviceType Type { get; set; }

        public DeviceCounts Counts { get; set; }

        public ObservableCollection<IChannel> MonitoringChannels { get; set; }

        public ObservableCollection<IUser> Users { get; set; }

        public ObservableCollection<IPartition> Partitions { get; set; }

        public ObservableCollection<IInput> WiredInputs { get; set; }

        public ObservableCollection<IWirelessInput> WirelessInputs { get; set; }

        public ObservableCollection<IOutput> WiredOutputs { get; set; }

        public ObservableCollection<ICpxWirelessOutput> WirelessOutputs { get; set; }

        public ObservableCollection<ISmartTag> SmartTags { get; set; }

        public ObservableCollection<ISmartDevice> SmartDevices { get; set; }

        public ObservableCollection<IJallanorScene> SmartScenes { get; set; }

        public ObservableCollection<IRemoteController> RemoteControllers { get; set; }

        public MonitoringEventGroupsModel MonitoringEventGroups { get; set; }

        public ISmartHomeConfiguration SmartHomeConfiguration { get; set; }

        public bool IsDualSim { get; set; }

        public bool ConfigurationWasChanged { get; set; }

        public int AccessCodeLength { get; set; }

        public DeviceSupportedProperties Support { get; set; }

        public MonitoringStationProtocolType ProtocolType { get; set; } = MonitoringStationProtocolType.SiaIpDc09;

        /// <summary>
        /// Every collection and SmartHomeConfiguration start non-null and empty, so callers can
        /// enumerate or add without null checks; Counts, Support and MonitoringEventGroups stay
        /// null until set.
        /// </summary>
        public CpxObservableDevice()
        {
            MonitoringChannels = new ObservableCollection<IChannel>();
            Users = new ObservableCollection<IUser>();
            Partitions = new ObservableCollection<IPartition>();
            WiredInputs = new ObservableCollection<IInput>();
            WirelessInputs = new ObservableCollection<IWirelessInput>();
            WiredOutputs = new ObservableCollection<IOutput>();
            WirelessOutputs = new ObservableCollection<ICpxWirelessOutput>();
            SmartTags = new ObservableCollection<ISmartTag>();
            SmartDevices = new ObservableCollection<ISmartDevice>();
            RemoteControllers = new ObservableCollection<IRemoteController>();
            SmartScenes = new ObservableCollection<IJallanorScene>();
            SmartHomeConfiguration = new SmartHomeConfigurationObservable();
        }

        /// <summary>
        /// Evaluated again on each enumeration, so it reflects the collections' current contents.
        /// The order is inputs, outputs, remote controllers, then smart tags; smart devices are not
        /// included.
        /// </summary>
        public IEnumerable<WirelessDevice> AllWirelessDevices
            => WirelessInputs
                .Select(wi => wi.WirelessDevice)
                .Concat(WirelessOutputs.Select(wo => wo.WirelessDevice))
                .Concat(RemoteControllers.Select(rc => rc.WirelessDevice))
                .Concat(SmartTags.Select(st => st.WirelessDevice));

        /// <summary>
        /// Chains to this() so any collection not rebuilt below is still a non-null empty one.
        /// </summary>
        public CpxObservableDevice(Application.Core.Domain.Device.CpxDevice.ICpxDevice device, MonitoringEventGroupsModel monitoringEventGroups)
           : this()
        {
            this.Type = device.Type;
            this.Counts = device.Counts;
            this.Support = device.Properties.Support;
            this.MonitoringChannels = new ObservableCollection<IChannel>();
            foreach (var channel in device.ChannelTypes)
            {
                // Channels are cloned, so edits here leave the source device's channel objects
                // untouched.
                this.MonitoringChannels.Add((IChannel)channel.Clone());
            }

            this.WiredInputs = new ObservableCollection<IInput>();
            foreach (var input in device.WiredInputs)
            {
                Application.Core.Domain.Inputs.ICpxInput inputs = input as Application.Core.Domain.Inputs.ICpxInput;
                this.WiredInputs.Add(new CpxWiredInputObservable(inputs));
            }

            this.WiredOutputs = new ObservableCollection<IOutput>();
            foreach (var output in device.WiredOutputs)
            {
                Application.Core.Domain.Outputs.ICpxOutput outputs = output as Application.Core.Domain.Outputs.ICpxOutput;
                this.WiredOutputs.Add(new CpxWiredOutputObservable(device, outputs));
            }

            // Built from the supplied groups together with the device's own monitoring events.
            this.MonitoringEventGroups = EventsFactory.GetCpxMonitoringEventGroups(monitoringEventGroups, device.MonitoringEvents);

            this.Users = new ObservableCollection<IUser>();
            foreach (var user in device.Users)
            {
                // Admin users get AdminObservable; both kinds receive the partition count and the
                // A1D8UserIds support value.
                UserObservable uo = user.Category == UserCategoryType.Admin
                    ? new AdminObservable(user, device.Partitions.Count, device.Properties.Support.A1D8UserIds)
                    : new UserObservable(user, device.Partitions.Count, device.Properties.Support.A1D8UserIds);
                this.Users.Add(uo);
            }

            this.Partitions = new ObservableCollection<IPartition>();
            foreach (var partition in device.Partitions)
            {
                this.Partitions.Add(new CpxPartitionObservable(partition));
            }

            this.WirelessInputs = new ObservableCollection<IWirelessInput>();
            foreach (var wirelessInput in device.WirelessInputs)
            {
                // Keypads are told apart by type and built by their own factory method.
                if (wirelessInput is IWirelessKeypad)
                {

                    this.WirelessInputs.Add(WirelessInputObservableFactory.GetWirelessKeypadObservable(wirelessInput));
                }
                else
                {
                    this.WirelessInputs.Add(WirelessInputObservableFactory.GetWirelessInputObservable(wirelessInput));
                }
            }

            // Users must be filled before this loop and the smart tag loop, since both hand
            // this.Users to each new item; built later, those items would see an empty user list
            // when constructed.
            this.RemoteControllers = new ObservableCollection<IRemoteController>();
            foreach (var rc in device.RemoteControllers)
            {
                this.RemoteControllers.Add(new RemoteControllerObservable(rc, this.Users));
            }

            this.WirelessOutputs = new ObservableCollection<ICpxWirelessOutput>();
            foreach (var wireless in device.WirelessOutputs)
            {
                this.WirelessOutputs.Add(new CpxWirelessOutputObservable(device, wireless));
            }

            this.SmartTags = new ObservableCollection<ISmartTag>();
            foreach (var st in device.SmartTags)
            {
                this.SmartTags.Add(SmartTagObservableFactory.GetSmartTagObservable(this.Users, st));
            }

            this.SmartDevices = new ObservableCollection<ISmartDevice>();

            foreach (var sd in device.SmartDevices)
            {
                var smartDevice = SmartHomeObservableFactory.GetObservableDevice(sd);
                this.SmartDevices.Add(smartDevice);
            }

            // Only the rules are copied into a fresh configuration; the factory gives each rule
            // non-null Events and EventsObservable.
            this.SmartHomeConfiguration = new SmartHomeConfigurationObservable();
            foreach (var rule in device.SmartHomeConfiguration.Rules)
            {
                SmartHomeRuleObservable ruleObservable = SmartHomeRuleFactory.Get(rule);

                this.SmartHomeConfiguration.Rules.Add(ruleObservable);
            }
        }
    }
}
