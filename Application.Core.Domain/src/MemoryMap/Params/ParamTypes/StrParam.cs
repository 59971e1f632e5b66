using System.IO;
using System.Text;

namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// String without a size class: in the memory image a 16-bit byte count, then the UTF-8
    /// bytes.
    /// </summary>
    public class StrParam : StrParamBase
    {
        public StrParam()
        {
        }

        public StrParam(int index)
            : base(index)
        {
        }

        public override ParamType ParamType => ParamType.Str;

        public override int Length => 1024;

        public override Param ToStored()
        {
            return new StrParam(Index) { Group = Group, Value = Value };
        }

        public override void ReadValue(BinaryReader reader)
        {
            var count = reader.ReadUInt16();
            Value = Encoding.UTF8.GetString(reader.ReadBytes(count));
        }

        public override void WriteValue(BinaryWriter writer)
        {
            var bytes = EncodeValue(Length);
            writer.Write((ushort)bytes.Length);
            writer.Write(bytes, 0, bytes.Length);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
