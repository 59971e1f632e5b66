/*
 * Keeps a list of pairs of signed 16-bit numbers and converts it to and from a DtaParam pool
 * block. The block is a big-endian ushort pair count followed by the two values of each pair, in
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    /// <summary>
    /// SMS forwarding: pairs of sender and recipient positions in TransmitterSmsForwardNumbers.
    /// </summary>
    public class TransmitterSmsForwardPairs : DtaParam
    {
        public TransmitterSmsForwardPairs()
            : base(TransmitterParamIndexes.SmsForwardPairs)
        {
        }

        public IList<ValueTuple<short, short>> Pairs { get; set; } = new List<ValueTuple<short, short>>();

        protected override void ReadData(BinaryReader reader)
        {
            // Cleared before each read so an empty block yields no pairs and no earlier pairs
            // remain.
            Pairs = new List<ValueTuple<short, short>>();
            if (reader.BaseStream.Length == 0)
            {
                return;
            }

            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                // Item1 is read before Item2, which matches the order WriteData uses.
                var sender = reader.ReadInt16();
                Pairs.Add(new ValueTuple<short, short>(sender, reader.ReadInt16()));
            }
        }

        protected override void WriteData(BinaryWriter writer)
        {
            // For two pairs the block takes 2 + 2 × 4 = 10 bytes.
            writer.Write((ushort)Pairs.Count);
            foreach (var pair in Pairs)
            {
                writer.Write(pair.Item1);
                writer.Write(pair.Item2);
            }
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
