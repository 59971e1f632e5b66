/*
 * Holds one 16-bit status message number per event. Both read and write use a UInt16 count
 * followed by that many Int16 values.
 */
using System.Collections.Generic;
using System.IO;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    /// <summary>
    /// Per event of TransmitterEventList, the number of its status message.
    /// </summary>
    public class TransmitterEventStatus : DtaParam
    {
        public TransmitterEventStatus()
            : base(TransmitterParamIndexes.EventStatus)
        {
        }

        public IList<short> MessageNumbers { get; set; } = new List<short>();

        protected override void ReadData(BinaryReader reader)
        {
            // Reset first, so a zero-length stream reads as an empty list instead of keeping
            // earlier numbers.
            MessageNumbers = new List<short>();
            if (reader.BaseStream.Length == 0)
            {
                return;
            }

            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                MessageNumbers.Add(reader.ReadInt16());
            }
        }

        protected override void WriteData(BinaryWriter writer)
        {
            // Example: the numbers 5, 7 and 9 are written as count 3 plus three Int16 values, 8
            // bytes in all.
            writer.Write((ushort)MessageNumbers.Count);
            foreach (var messageNumber in MessageNumbers)
            {
                writer.Write(messageNumber);
            }
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
