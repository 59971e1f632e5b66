/*
 * Reads and writes a list of strings as the payload of a DTA parameter by overriding DtaParam's
 * ReadData and WriteData. Each read replaces Messages with a new list, so a caller holding the old
 * list keeps stale data, and a round trip turns null entries into empty strings.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// DTA parameter holding a list of strings: a 16-bit count, then per string a 16-bit byte
    /// count and its UTF-8 bytes.
    /// </summary>
    public class DtaParamInPoolStrData : DtaParam
    {
        public DtaParamInPoolStrData()
        {
        }

        public DtaParamInPoolStrData(int index)
            : base(index)
        {
        }

        public IList<string> Messages { get; set; } = new List<string>();

        protected override void ReadData(BinaryReader reader)
        {
            Messages = new List<string>();
            // Only a stream of length zero counts as no messages; a nonempty stream too short for
            // the count makes ReadUInt16 throw.
            if (reader.BaseStream.Length == 0)
            {
                return;
            }

            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                var length = reader.ReadUInt16();
                // ReadBytes returns fewer bytes at the end of the stream, so a truncated entry
                // decodes as a shorter string instead of throwing.
                Messages.Add(Encoding.UTF8.GetString(reader.ReadBytes(length)));
            }
        }

        protected override void WriteData(BinaryWriter writer)
        {
            // The cast keeps only the low 16 bits, so 65,536 messages would write a count of 0.
            writer.Write((ushort)Messages.Count);
            foreach (var message in Messages)
            {
                var bytes = Encoding.UTF8.GetBytes(message ?? string.Empty);
                writer.Write((ushort)bytes.Length);
                writer.Write(bytes, 0, bytes.Length);
            }
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
