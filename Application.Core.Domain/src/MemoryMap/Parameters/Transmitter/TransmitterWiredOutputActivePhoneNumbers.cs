/*
 * Holds one options record per phone number and converts the list to and from a DtaParam pool
 * block. The block starts with a big-endian ushort record count. Each record then has four single
 * bytes, a byte giving how many output ids follow, and those ids.
 */
using System.Collections.Generic;
using System.IO;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    /// <summary>
    /// Per entry of TransmitterWiredOutputActivationPhoneNumbers, the outputs that number switches.
    /// </summary>
    public class TransmitterWiredOutputActivePhoneNumbers : DtaParam
    {
        public TransmitterWiredOutputActivePhoneNumbers()
            : base(TransmitterParamIndexes.WiredOutputActivePhoneNumbers)
        {
        }

        public class PhoneNumberOptions
        {
            /// <summary>
            /// Something1, Count, Something3 and Something4 are each stored as one byte, in that
            /// order.
            /// </summary>
            public int Something1 { get; set; }

            /// <summary>
            /// Count is a separate stored byte and is read and written independently of OutputIds
            /// and its own length byte.
            /// </summary>
            public int Count { get; set; }

            public int Something3 { get; set; }

            public int Something4 { get; set; }

            public List<byte> OutputIds { get; set; } = new List<byte>();
        }

        public IList<PhoneNumberOptions> PhoneNumbers { get; set; } = new List<PhoneNumberOptions>();

        protected override void ReadData(BinaryReader reader)
        {
            // Reset before each read so an empty block yields no records.
            PhoneNumbers = new List<PhoneNumberOptions>();
            if (reader.BaseStream.Length == 0)
            {
                return;
            }

            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                var options = new PhoneNumberOptions
                {
                    Something1 = reader.ReadByte(),
                    Count = reader.ReadByte(),
                    Something3 = reader.ReadByte(),
                    Something4 = reader.ReadByte(),
                };
                // The id list carries its own length byte, so a record with 3 outputs takes 4 + 1
                // + 3 = 8 bytes.
                var outputCount = reader.ReadByte();
                // ReadBytes returns fewer bytes when the block ends early, so OutputIds can hold
                // fewer ids than outputCount says.
                options.OutputIds.AddRange(reader.ReadBytes(outputCount));
                PhoneNumbers.Add(options);
            }
        }

        protected override void WriteData(BinaryWriter writer)
        {
            writer.Write((ushort)PhoneNumbers.Count);
            foreach (var options in PhoneNumbers)
            {
                // Each int field is cast to byte and keeps only its low 8 bits, so 300 would be
                // written as 44.
                writer.Write((byte)options.Something1);
                writer.Write((byte)options.Count);
                writer.Write((byte)options.Something3);
                writer.Write((byte)options.Something4);
                // A null OutputIds is written as zero outputs.
                var outputIds = options.OutputIds ?? new List<byte>();
                writer.Write((byte)outputIds.Count);
                writer.Write(outputIds.ToArray(), 0, outputIds.Count);
            }
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
