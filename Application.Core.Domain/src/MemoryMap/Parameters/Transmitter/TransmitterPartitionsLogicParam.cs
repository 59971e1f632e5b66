/*
 * Holds one arming input number per partition and converts the list to and from a DtaParam pool
 * block. The block is a big-endian ushort count followed by one signed 16-bit entry per partition.
 * Each read starts from sixteen entries set to -1, so entries absent from the block stay -1 and
 * extra entries are appended.
 */
using System.Collections.Generic;
using System.IO;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    /// <summary>
    /// Per partition, the input that arms it (0 the tamper input, -1 none).
    /// </summary>
    public class TransmitterPartitionsLogicParam : DtaParam
    {
        public TransmitterPartitionsLogicParam()
            : base(TransmitterParamIndexes.PartitionsLogicParam)
        {
        }

        public const int PartitionCount = 16;

        public class PartitionLogic
        {
            public int ArmingInputNumber { get; set; }
        }

        public IList<PartitionLogic> Partitions { get; set; } = CreatePartitions();

        private static IList<PartitionLogic> CreatePartitions()
        {
            var partitions = new List<PartitionLogic>();
            for (var i = 0; i < PartitionCount; i++)
            {
                partitions.Add(new PartitionLogic { ArmingInputNumber = -1 });
            }

            return partitions;
        }

        protected override void ReadData(BinaryReader reader)
        {
            // Reset before each read so values from an earlier read don't survive; an empty block
            // leaves all 16 entries at -1.
            Partitions = CreatePartitions();
            if (reader.BaseStream.Length == 0)
            {
                return;
            }

            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                var armingInputNumber = (int)reader.ReadInt16();
                // A stored count below 16 leaves the rest at -1; a count above 16 appends entries,
                // so count 18 yields 18 partitions.
                if (i < Partitions.Count)
                {
                    Partitions[i].ArmingInputNumber = armingInputNumber;
                }
                else
                {
                    Partitions.Add(new PartitionLogic { ArmingInputNumber = armingInputNumber });
                }
            }
        }

        protected override void WriteData(BinaryWriter writer)
        {
            // Every entry is written, including those still at -1, so a block read with count 3 is
            // written back with count 16.
            writer.Write((ushort)Partitions.Count);
            foreach (var partition in Partitions)
            {
                // The cast to short keeps only the low 16 bits of the number.
                writer.Write((short)partition.ArmingInputNumber);
            }
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
