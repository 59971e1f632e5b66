using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter;

namespace Application.Core.Domain.Monitoring.MonitoringEvent
{
    /// <summary>
    /// The monitoring events of a transmitter together with the phone numbers and status messages
    /// that its SMS notifications refer to by index.
    /// </summary>
    public class TransmitterMonitoringEvents : ICloneable
    {
        public List<string> PhoneNumbers { get; set; }

        public List<string> Messages { get; set; }

        public List<TransmitterMonitoringEvent> Events { get; set; }

        public TransmitterMonitoringEvents()
        {
            PhoneNumbers = new List<string>();
            Messages = new List<string>();
            Events = new List<TransmitterMonitoringEvent>();
        }

        /// <summary>
        /// Deep copy: the lists and every event are new objects.
        /// </summary>
        public object Clone()
        {
            return new TransmitterMonitoringEvents
            {
                PhoneNumbers = new List<string>(PhoneNumbers),
                Messages = new List<string>(Messages),
                Events = Events.Select(e => e.Clone() as TransmitterMonitoringEvent).ToList()
            };
        }
    }
} // namespace Application.Core.Domain.Monitoring.MonitoringEvent
