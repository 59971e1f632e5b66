/*
 * Reads and writes the transmitter event list as a DTA parameter: a 16-bit count, then a 16-bit
 * type and an 8-bit number for each event. ReadData rebuilds Events from the stream, and WriteData
 * emits the list in the same field order, so the two methods must change together.
 */
using System.Collections.Generic;
using System.IO;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    /// <summary>
    /// The events the transmitter reports: per event its type (16 bits) and number (8 bits).
    /// </summary>
    public class TransmitterEventList : DtaParam
    {
        public TransmitterEventList()
            : base(TransmitterParamIndexes.EventList)
        {
        }

        /// <summary>
        /// Starts empty, so WriteData on a new instance emits only a zero count.
        /// </summary>
        public IList<MonitoringEventBase> Events { get; set; } = new List<MonitoringEventBase>();

        protected override void ReadData(BinaryReader reader)
        {
            // Replaces the list instead of clearing it, so references to the old list keep their
            // old contents.
            Events = new List<MonitoringEventBase>();
            // Empty data yields no events instead of failing on the count read. Only the total
            // stream length is checked, not the bytes that remain.
            if (reader.BaseStream.Length == 0)
            {
                return;
            }

            // BinaryReader reads little-endian. With a count of 2, the data is 2 + 2 × 3 = 8
            // bytes.
            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                // The type is read before the number; the cast also accepts values with no
                // MonitoringEventType member.
                var eventType = (MonitoringEventType)reader.ReadUInt16();
                Events.Add(new MonitoringEventBase { EventType = eventType, EventNumber = reader.ReadByte() });
            }
        }

        protected override void WriteData(BinaryWriter writer)
        {
            // Written as ushort to match the ReadUInt16 in ReadData.
            writer.Write((ushort)Events.Count);
            foreach (var monitoringEvent in Events)
            {
                writer.Write((ushort)monitoringEvent.EventType);
                writer.Write(monitoringEvent.EventNumber);
            }
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
