using System.Collections.Generic;
using System.IO;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;

namespace Application.Core.Domain.Monitoring
{
    /// <summary>
    /// The monitoring events selected on a CPX panel. It is stored serialized in the panel's
    /// configuration: a 16-bit count, then the type and number byte of each event.
    /// </summary>
    public class CpxMonitoringEvents : ISerializable
    {
        public List<MonitoringEventBase> Events { get; set; }

        public CpxMonitoringEvents()
        {
            Events = new List<MonitoringEventBase>();
        }

        public void Deserialize(BinaryReader reader)
        {
            Events = new List<MonitoringEventBase>();
            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                var eventType = (MonitoringEventType)reader.ReadByte();
                Events.Add(new MonitoringEventBase(eventType, reader.ReadByte()));
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write((ushort)Events.Count);
            foreach (var monitoringEvent in Events)
            {
                writer.Write((byte)monitoringEvent.EventType);
                writer.Write(monitoringEvent.EventNumber);
            }
        }
    }
} // namespace Application.Core.Domain.Monitoring
