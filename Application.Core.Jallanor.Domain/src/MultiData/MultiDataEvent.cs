using System.IO;
using Application.Core.Domain;

#pragma warning disable 1591

namespace Application.Core.Jallanor.Domain.MultiData
{
    /// <summary>
    /// One event-table entry: three 32-bit hashes, 12 bytes in all, in the order Source, Name,
    /// Detail.
    /// </summary>
    public class MultiDataEvent : ISerializable
    {
        public static byte Size
        {
            get
            {
                return 12;
            }
        }

        public uint Source { get; set; }
        public uint Name { get; set; }
        public uint Detail { get; set; }

        public void Deserialize(BinaryReader reader)
        {
            Source = reader.ReadUInt32();
            Name = reader.ReadUInt32();
            Detail = reader.ReadUInt32();
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Source);
            writer.Write(Name);
            writer.Write(Detail);
        }
    }
}
