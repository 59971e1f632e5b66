using System.IO;
using Application.Core.Domain;

#pragma warning disable 1591

namespace Application.Core.Jallanor.Domain.MultiData
{
    /// <summary>
    /// Locates one sector part with a 16-bit offset from the sector start and a 16-bit byte length,
    /// 4 bytes in all. Offsets above 65535 do not fit.
    /// </summary>
    public class MultiDataPartDesc : ISerializable
    {
        public static byte Size
        {
            get
            {
                return 4;
            }
        }

        public ushort FlashOffset { get; set; }
        public ushort Length { get; set; }

        public void Deserialize(BinaryReader reader)
        {
            FlashOffset = reader.ReadUInt16();
            Length = reader.ReadUInt16();
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(FlashOffset);
            writer.Write(Length);
        }
    }
}
