using System.Collections.Generic;
using System.IO;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;

namespace Application.Core.Domain.Monitoring
{
    /// <summary>
    /// The monitoring events of a CPX panel with their settings. It is stored serialized in the
    /// panel's configuration: a 16-bit count, then for each event its type and number byte, its
    /// GPRS, SMS, Ethernet and Wi-Fi flags, its 16-bit SMS recipients and its SMS text index.
    /// </summary>
    public class CpxMonitoringEvents : ISerializable
    {
        public List<CpxMonitoringEvent> Events { get; set; }

        public CpxMonitoringEvents()
        {
            Events = new List<CpxMonitoringEvent>();
        }

        public void Deserialize(BinaryReader reader)
        {
            Events = new List<CpxMonitoringEvent>();
            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                var eventType = (MonitoringEventType)reader.ReadByte();
                Events.Add(new CpxMonitoringEvent(eventType, reader.ReadByte())
                {
                    IsGprs = reader.ReadBoolean(),
                    IsSms = reader.ReadBoolean(),
                    IsEthernet = reader.ReadBoolean(),
                    IsWifi = reader.ReadBoolean(),
                    SmsNumber = reader.ReadUInt16(),
                    SmsTextIndex = reader.ReadByte()
                });
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write((ushort)Events.Count);
            foreach (var monitoringEvent in Events)
            {
                writer.Write((byte)monitoringEvent.EventType);
                writer.Write(monitoringEvent.EventNumber);
                writer.Write(monitoringEvent.IsGprs);
                writer.Write(monitoringEvent.IsSms);
                writer.Write(monitoringEvent.IsEthernet);
                writer.Write(monitoringEvent.IsWifi);
                writer.Write(monitoringEvent.SmsNumber);
                writer.Write(monitoringEvent.SmsTextIndex);
            }
        }
    }
} // namespace Application.Core.Domain.Monitoring
