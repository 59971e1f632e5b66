using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;

namespace Application.Core.Factories
{
    /// <summary>
    /// Moves monitoring event settings between a device and the event groups shown for editing.
    /// The groups hold every event the device model offers (see IEventMonitoringService); the
    /// device keeps the settings of its events.
    /// </summary>
    public static class EventsFactory
    {
        /// <summary>
        /// Gives every CPX event of the groups the channels, SMS recipients and SMS text the device
        /// keeps for it; an event the device does not list is sent nowhere.
        /// </summary>
        public static MonitoringEventGroupsModel GetCpxMonitoringEventGroups(MonitoringEventGroupsModel groups, CpxMonitoringEvents monitoringEvents)
        {
            var events = monitoringEvents?.Events ?? new List<CpxMonitoringEvent>();
            foreach (var model in GetEventModels(groups).OfType<CpxMonitoringEventModel>())
            {
                var deviceEvent = events.FirstOrDefault(e => e.Equals(model.DeviceEvent));
                model.IsGprs = deviceEvent?.IsGprs ?? false;
                model.IsSms = deviceEvent?.IsSms ?? false;
                model.IsEthernet = deviceEvent?.IsEthernet ?? false;
                model.IsWifi = deviceEvent?.IsWifi ?? false;
                model.SmsNumber = deviceEvent?.SmsNumber ?? 0;
                model.SmsTextIndex = deviceEvent?.SmsTextIndex ?? 0;
            }

            return groups;
        }

        /// <summary>
        /// The settings of every CPX event of the groups, each event once, in group order. An event
        /// listed twice takes its channels from the entry the monitoring pages show and its SMS
        /// recipients and text from the entry the SMS page shows.
        /// </summary>
        public static CpxMonitoringEvents GetCpxMonitoringEvents(MonitoringEventGroupsModel groups)
        {
            var monitoringEvents = new CpxMonitoringEvents();
            foreach (var model in GetEventModels(groups).OfType<CpxMonitoringEventModel>().Where(m => m.DeviceEvent != null))
            {
                var deviceEvent = monitoringEvents.Events.FirstOrDefault(e => e.Equals(model.DeviceEvent));
                if (deviceEvent == null)
                {
                    deviceEvent = new CpxMonitoringEvent(model.DeviceEvent.EventType, model.DeviceEvent.EventNumber);
                    monitoringEvents.Events.Add(deviceEvent);
                }

                if (model.IsMonitoringEvent)
                {
                    deviceEvent.IsGprs = model.IsGprs;
                    deviceEvent.IsSms = model.IsSms;
                    deviceEvent.IsEthernet = model.IsEthernet;
                    deviceEvent.IsWifi = model.IsWifi;
                }

                if (model.IsSmsNotificationEvent)
                {
                    deviceEvent.SmsNumber = model.SmsNumber;
                    deviceEvent.SmsTextIndex = model.SmsTextIndex;
                }
            }

            return monitoringEvents;
        }

        /// <summary>
        /// Gives every transmitter event of the groups the settings the device keeps for it; an
        /// event the device does not list is sent nowhere.
        /// </summary>
        public static MonitoringEventGroupsModel GetTransmitterMonitoringEventGroups(MonitoringEventGroupsModel groups, TransmitterMonitoringEvents monitoringEvents)
        {
            var events = monitoringEvents?.Events ?? new List<TransmitterMonitoringEvent>();
            foreach (var model in GetEventModels(groups).OfType<TransmitterMonitoringEventModel>())
            {
                var deviceEvent = model.DeviceEvent == null
                    ? null
                    : events.FirstOrDefault(e => e.EventType == model.DeviceEvent.EventType && e.Number == model.DeviceEvent.EventNumber);

                model.IsGprs = deviceEvent?.IsCellularNetworkMonitoring ?? false;
                model.IsEthernet = deviceEvent?.IsEthernetMonitoring ?? false;
                model.IsSms = deviceEvent?.IsSmsMonitoring ?? false;
                model.IsSkipInitialState = deviceEvent?.IsSkipInitialStateInMonitoring ?? false;
                model.StatusMessageIndex = deviceEvent?.StatusMessageIndex ?? 0;
                model.SiaDc09DescriptionOnEvent = deviceEvent?.SiaDc09DescriptionOnEvent ?? string.Empty;
                model.SmsNotifications = deviceEvent?.SmsNotifications?
                    .Select(n => new TransmitterEventSmsNotification { MessageIndex = n.MessageIndex, PhoneNumberIndex = n.PhoneNumberIndex })
                    .ToList() ?? new List<TransmitterEventSmsNotification>();
                model.IsSmsNotificationEvent = model.SmsNotifications.Any();
            }

            return groups;
        }

        /// <summary>
        /// The settings of every transmitter event of the device's groups (each event once, in
        /// group order) with its phone numbers and messages.
        /// </summary>
        public static TransmitterMonitoringEvents GetTransmitterMonitoringEvents(ITransmitterObservableDevice device)
        {
            var monitoringEvents = new TransmitterMonitoringEvents
            {
                PhoneNumbers = device.PhoneNumbers?.ToList() ?? new List<string>(),
                Messages = device.Messages?.ToList() ?? new List<string>()
            };

            foreach (var model in GetEventModels(device.MonitoringEventGroups).OfType<TransmitterMonitoringEventModel>())
            {
                if (model.DeviceEvent == null
                    || monitoringEvents.Events.Any(e => e.EventType == model.DeviceEvent.EventType && e.Number == model.DeviceEvent.EventNumber))
                {
                    continue;
                }

                monitoringEvents.Events.Add(new TransmitterMonitoringEvent
                {
                    EventType = model.DeviceEvent.EventType,
                    Number = model.DeviceEvent.EventNumber,
                    IsCellularNetworkMonitoring = model.IsGprs,
                    IsEthernetMonitoring = model.IsEthernet,
                    IsSmsMonitoring = model.IsSms,
                    IsSkipInitialStateInMonitoring = model.IsSkipInitialState,
                    StatusMessageIndex = model.StatusMessageIndex,
                    SiaDc09DescriptionOnEvent = model.SiaDc09DescriptionOnEvent ?? string.Empty,
                    SmsNotifications = model.SmsNotifications?
                        .Select(n => new TransmitterEventSmsNotification { MessageIndex = n.MessageIndex, PhoneNumberIndex = n.PhoneNumberIndex })
                        .ToList() ?? new List<TransmitterEventSmsNotification>()
                });
            }

            return monitoringEvents;
        }

        /// <summary>
        /// The events of the groups and of their subgroups, depth first.
        /// </summary>
        private static IEnumerable<MonitoringEventModelBase> GetEventModels(MonitoringEventGroupsModel groups)
        {
            if (groups == null)
            {
                yield break;
            }

            foreach (var group in groups)
            {
                foreach (var model in group.MonitoringEvents ?? Enumerable.Empty<MonitoringEventModelBase>())
                {
                    yield return model;
                }

                foreach (var model in GetEventModels(group.SubGroups))
                {
                    yield return model;
                }
            }
        }
    }
}
