/*
 * Stores which channels monitor each event, as four flags packed into one byte. ReadData and
 * WriteData share one layout: a UInt16 event count, then one flag byte per event. Entry i of
 * MonitoringEvents therefore lines up with event i.
 */
using System.Collections.Generic;
using System.IO;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    /// <summary>
    /// Per event of TransmitterEventList, the channels it is monitored over (one flag byte).
    /// </summary>
    public class TransmitterEventMonitoring : DtaParam
    {
        public TransmitterEventMonitoring()
            : base(TransmitterParamIndexes.EventMonitoring)
        {
        }

        /// <summary>
        /// Holds one decoded flag byte, with each property mapped to one bit.
        /// </summary>
        public class TransmitterEventMonitoringEvent
        {
            public bool IsCellularNetwork { get; set; }

            public bool IsEthernet { get; set; }

            public bool IsSms { get; set; }

            public bool IsSkipInitialState { get; set; }
        }

        public IList<TransmitterEventMonitoringEvent> MonitoringEvents { get; set; } = new List<TransmitterEventMonitoringEvent>();

        protected override void ReadData(BinaryReader reader)
        {
            // The list is replaced before anything is read, so entries from an earlier read never
            // survive.
            MonitoringEvents = new List<TransmitterEventMonitoringEvent>();
            // A zero-length stream means no events. WriteData never produces one, because it
            // always writes at least the two count bytes.
            if (reader.BaseStream.Length == 0)
            {
                return;
            }

            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                // Bit 0 is cellular, bit 1 Ethernet, bit 2 SMS and bit 3 skip initial state, and
                // bits 4 to 7 are ignored. Example: 0x05 sets only IsCellularNetwork and IsSms.
                var flags = reader.ReadByte();
                MonitoringEvents.Add(new TransmitterEventMonitoringEvent
                {
                    IsCellularNetwork = (flags & 0x01) != 0,
                    IsEthernet = (flags & 0x02) != 0,
                    IsSms = (flags & 0x04) != 0,
                    IsSkipInitialState = (flags & 0x08) != 0,
                });
            }
        }

        protected override void WriteData(BinaryWriter writer)
        {
            // Count must stay within 0 to 65535, since the cast keeps only its low 16 bits.
            writer.Write((ushort)MonitoringEvents.Count);
            foreach (var monitoringEvent in MonitoringEvents)
            {
                // Rebuilds the byte with the bit positions ReadData decodes, so an event with all
                // four flags set gives 0x0F.
                var flags = (monitoringEvent.IsCellularNetwork ? 0x01 : 0)
                    | (monitoringEvent.IsEthernet ? 0x02 : 0)
                    | (monitoringEvent.IsSms ? 0x04 : 0)
                    | (monitoringEvent.IsSkipInitialState ? 0x08 : 0);
                writer.Write((byte)flags);
            }
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
