using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.MonitoringEvent;

namespace Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter
{
    /// <summary>
    /// One monitoring event of a transmitter with its reporting settings: the channels it is sent
    /// over, its SMS notifications, the status message shown for it (1-based, 0 for none) and its
    /// SIA DC-09 description.
    /// </summary>
    public class TransmitterMonitoringEvent : ICloneable
    {
        public MonitoringEventType EventType { get; set; }

        public byte Number { get; set; }

        public bool IsCellularNetworkMonitoring { get; set; }

        public bool IsEthernetMonitoring { get; set; }

        public bool IsSmsMonitoring { get; set; }

        public bool IsSkipInitialStateInMonitoring { get; set; }

        public List<TransmitterEventSmsNotification> SmsNotifications { get; set; }

        public short StatusMessageIndex { get; set; }

        public string SiaDc09DescriptionOnEvent { get; set; }

        public TransmitterMonitoringEvent()
        {
            SmsNotifications = new List<TransmitterEventSmsNotification>();
            SiaDc09DescriptionOnEvent = string.Empty;
        }

        public object Clone()
        {
            var clone = (TransmitterMonitoringEvent)MemberwiseClone();
            clone.SmsNotifications = SmsNotifications?
                .Select(n => new TransmitterEventSmsNotification { MessageIndex = n.MessageIndex, PhoneNumberIndex = n.PhoneNumberIndex })
                .ToList();
            return clone;
        }
    }
} // namespace Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter
