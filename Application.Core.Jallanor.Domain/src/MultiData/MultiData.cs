using System.IO;
using System.Linq;
using Application.Core.Domain;
using Application.Core.Utils;

#pragma warning disable 1591

namespace Application.Core.Jallanor.Domain.MultiData
{
    /// <summary>
    /// One sector: header, rules options with event table, then script and JSON bytes written back
    /// to back in that order.
    /// </summary>
    public class MultiData : ISerializable
    {
        /// <summary>
        /// Byte offset of DataLength in the header: four single bytes plus the 2-byte PartsCount
        /// give 6. CrcIndex is 8, after the 2-byte DataLength.
        /// </summary>
        public static int DataLengthIndex
        {
            get
            {
                return 6;
            }
        }
        public MultiDataHeader Header { get; set; }
        public MultiDataRulesOptions Options { get; set; }

        public string Jallanor { get; set; }
        public string ApplicationData { get; set; }

        public static int CrcIndex = DataLengthIndex + 2;

        public void Deserialize(BinaryReader reader)
        {
            Header = new MultiDataHeader();
            Header.Deserialize(reader);
            Options = new MultiDataRulesOptions();
            Options.Deserialize(reader);

            // Only the part lengths are used, not their offsets, so script and JSON must directly
            // follow the options. This needs a header read with its part descriptors.
            Jallanor = reader.ReadBytes((int)Header.PartsDesc.ElementAt(1).Length).ToUTF8String();
            ApplicationData = reader.ReadBytes((int)Header.PartsDesc.ElementAt(2).Length).ToUTF8String();
        }

        public void Serialize(BinaryWriter writer)
        {
            Header.Serialize(writer);
            Options.Serialize(writer);

            // No length prefix is written; the reader takes lengths from the header.
            writer.Write(Jallanor.ToBytes());
            writer.Write(ApplicationData.ToBytes());
        }
    }
}
