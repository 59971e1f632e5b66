using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.Events;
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
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ObservableDevice
{
    /// <summary>
    /// Editable, bindable copy of a transmitter's configuration. The wireless inputs and outputs,
    /// smart tags, smart devices, remote controllers, users and SMS notifications are not filled
    /// from the device and stay empty.
    /// </summary>
    public class TransmitterObservableDevice : ITransmitterObservableDevice
    {
        public DeviceType Type { get; set; }
        public DeviceCounts Counts { get; set; }
        /// <summary>
        /// Defaults to ValnotecOsm unless set later.
        /// </summary>
        public MonitoringStationProtocolType ProtocolType { get; set; } = MonitoringStationProtocolType.ValnotecOsm;
        public ObservableCollection<IChannel> MonitoringChannels { get; set; }
        public ObservableCollection<IUser> Users { get; set; }
        public ObservableCollection<IPartition> Partitions { get; set; }
        public ObservableCollection<IInput> WiredInputs { get; set; }
        public ObservableCollection<IWirelessInput> WirelessInputs { get; set; }
        public ObservableCollection<IOutput> WiredOutputs { get; set; }
        public ObservableCollection<ICpxWirelessOutput> WirelessOutputs { get; set; }
        public ObservableCollection<ISmartTag> SmartTags { get; set; }
        public ObservableCollection<ISmartDevice> SmartDevices { get; set; }
        public ObservableCollection<IRemoteController> RemoteControllers { get; set; }


        public ObservableCollection<TransmitterSmsNotificationModel> SmsNotifications { get; set; }
        public ObservableCollection<string> PhoneNumbers { get; set; }
        public ObservableCollection<string> Messages { get; set; }
        public MonitoringEventGroupsModel MonitoringEventGroups { get; set; }
        public bool IsDualSim { get; set; }
        public DeviceSupportedProperties Support { get; set; }

        public bool ConfigurationWasChanged { get; set; }
        public int AccessCodeLength { get; set; }

        /// <summary>
        /// Every collection starts empty and non-null, which AllWirelessDevices and bindings rely
        /// on.
        /// </summary>
        public TransmitterObservableDevice()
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

            SmsNotifications = new ObservableCollection<TransmitterSmsNotificationModel>();
            PhoneNumbers = new ObservableCollection<string>();
            Messages = new ObservableCollection<string>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so any collection not refilled here keeps
        /// its empty instance.
        /// </summary>
        public TransmitterObservableDevice(ITransmitterDevice device, MonitoringEventGroupsModel monitoringEventGroups) : this()
        {
            Type = device.Type;
            Counts = device.Counts;
            Support = device.Properties.Support;
            MonitoringChannels = new ObservableCollection<IChannel>();

            foreach (IChannel channel in device.ChannelTypes)
            {
                // Channels are cloned so edits here do not change the device's own channel
                // objects.
                MonitoringChannels.Add((IChannel)channel.Clone());
            }

            WiredInputs = new ObservableCollection<IInput>();
            foreach (IInput input in device.WiredInputs)
            {
                var transmitterWiredInput = input as ITransmitterWiredInput;
                WiredInputs.Add(new WiredInputTransmitterObservable(device, transmitterWiredInput));
            }

            WiredOutputs = new ObservableCollection<IOutput>();
            foreach (IOutput output in device.WiredOutputs)
            {
                var transmitterWiredOutput = output as ITransmitterWiredOutput;
                WiredOutputs.Add(new WiredOutputTransmitterObservable(device, transmitterWiredOutput));
            }

            Partitions = new ObservableCollection<IPartition>();
            foreach (TransmitterPartition partition in device.Partitions)
            {
                // Must run after WiredInputs is filled, since each partition receives that
                // collection and the tamper input setting.
                Partitions.Add(new PartitionTransmitterObservable(partition, WiredInputs, Support.TamperInput));
            }

            // Combines the shared event groups with this device's monitoring events.
            MonitoringEventGroups = EventsFactory.GetTransmitterMonitoringEventGroups(monitoringEventGroups, device.MonitoringEvents);

            Messages = new ObservableCollection<string>();
            // Messages and phone numbers are copied into new collections, so adding or removing
            // entries here leaves the device's lists unchanged.
            foreach (string message in device.MonitoringEvents.Messages)
            {
                Messages.Add(message);
            }

            PhoneNumbers = new ObservableCollection<string>();
            foreach (string phone in device.MonitoringEvents.PhoneNumbers)
            {
                PhoneNumbers.Add(phone);
            }
        }

        /// <summary>
        /// Re-enumerated on every read. Wireless inputs come first, then outputs, remote
        /// controllers and smart tags.
        /// </summary>
        public System.Collections.Generic.IEnumerable<WirelessDevice> AllWirelessDevices =>
            WirelessInputs.Select(wi => wi.WirelessDevice)
                .Concat(WirelessOutputs.Select(wo => wo.WirelessDevice))
                .Concat(RemoteControllers.Select(rc => rc.WirelessDevice))
                .Concat(SmartTags.Select(st => st.WirelessDevice));
    }
}
