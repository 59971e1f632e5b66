using System;
using Application.Core.Domain.MonitoringEvent;

namespace Application.Core.Domain.Monitoring.MonitoringEvent
{
    /// <summary>
    /// One monitoring event of a device: its type and its number within that type (input, output,
    /// partition or item code). Two events are equal when type and number match; Id packs both
    /// into one value, type in the high byte and number in the low byte.
    /// </summary>
    public class MonitoringEventBase : IEquatable<MonitoringEventBase>
    {
        public MonitoringEventType EventType { get; set; }

        public byte EventNumber { get; set; }

        public ushort Id => (ushort)(((int)EventType << 8) | EventNumber);

        public MonitoringEventBase()
        {
        }

        public MonitoringEventBase(MonitoringEventType eventType, byte eventNumber)
        {
            EventType = eventType;
            EventNumber = eventNumber;
        }

        public bool Equals(MonitoringEventBase other)
        {
            if (other is null)
                return false;

            return EventType == other.EventType && EventNumber == other.EventNumber;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MonitoringEventBase);
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public override string ToString()
        {
            return $"{EventType},{EventNumber}";
        }
    }
} // namespace Application.Core.Domain.Monitoring.MonitoringEvent
