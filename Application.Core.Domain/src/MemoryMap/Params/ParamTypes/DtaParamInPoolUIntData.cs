using System.Collections.Generic;
using System.IO;

namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// DTA parameter holding a list of numbers, one per input, output or partition: a 16-bit
    /// count, then the 32-bit values.
    /// </summary>
    public class DtaParamInPoolUIntData : DtaParam
    {
        public DtaParamInPoolUIntData()
        {
            PadValues();
        }

        public DtaParamInPoolUIntData(int index)
            : base(index)
        {
            PadValues();
        }

        public IList<uint> Values { get; set; } = new List<uint>();

        /// <summary>
        /// The list always holds at least this many values (missing ones read as 0).
        /// </summary>
        protected virtual int ValueCount => 0;

        private void PadValues()
        {
            while (Values.Count < ValueCount)
            {
                Values.Add(0);
            }
        }

        protected override void ReadData(BinaryReader reader)
        {
            Values = new List<uint>();
            if (reader.BaseStream.Length == 0)
            {
                PadValues();
                return;
            }

            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                Values.Add(reader.ReadUInt32());
            }

            PadValues();
        }

        protected override void WriteData(BinaryWriter writer)
        {
            writer.Write((ushort)Values.Count);
            foreach (var value in Values)
            {
                writer.Write(value);
            }
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
