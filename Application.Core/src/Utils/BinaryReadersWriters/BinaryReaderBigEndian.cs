using System.IO;

namespace Application.Core.Utils.BinaryReadersWriters
{
    /// <summary>
    /// Integers are read most significant byte first: bytes 00 00 01 02 read as Int32 258.
    /// Reversing gives this only on a little-endian host.
    /// </summary>
    public class BinaryReaderBigEndian : BinaryReader
    {
        public BinaryReaderBigEndian(Stream stream)
            : base(stream)
        {
        }

        public override ushort ReadUInt16()
        {
            // Near the end of the stream ReadBytes returns fewer bytes and BitConverter then
            // throws.
            var data = ReadBytes(2);
            System.Array.Reverse(data);
            return System.BitConverter.ToUInt16(data, 0);
        }

        public override int ReadInt32()
        {
            var data = ReadBytes(4);
            System.Array.Reverse(data);
            return System.BitConverter.ToInt32(data, 0);
        }

        public override short ReadInt16()
        {
            var data = ReadBytes(2);
            System.Array.Reverse(data);
            return System.BitConverter.ToInt16(data, 0);
        }

        public override long ReadInt64()
        {
            var data = ReadBytes(8);
            System.Array.Reverse(data);
            return System.BitConverter.ToInt64(data, 0);
        }

        public override uint ReadUInt32()
        {
            var data = ReadBytes(4);
            System.Array.Reverse(data);
            return System.BitConverter.ToUInt32(data, 0);
        }
    }
}
