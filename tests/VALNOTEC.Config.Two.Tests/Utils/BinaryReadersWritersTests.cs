/*
 * Writes values with the big-endian writer, compares the exact bytes, and reads them back with the
 * big-endian reader. The second test writes zero-terminated strings and reads them back one by
 * one.
 */
using System.IO;
using Application.Core.Utils.BinaryReadersWriters;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Utils
{
    public class BinaryReadersWritersTests
    {
        [Fact]
        public void BigEndianWriterPutsTheMostSignificantByteFirstAndTheReaderReadsItBack()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriterBigEndian(stream, true);
            // 258 is 0x00000102, so the four bytes come out 0, 0, 1, 2 with the high byte first.
            writer.Write(258);
            writer.Write((ushort)0x0102);
            writer.Write(0x01020304u);
            writer.Write(new byte[] { 5, 6 });
            // The string goes out as its characters followed by a 0 byte, which gives 'A', 'B', 0
            // in the expected array.
            writer.Write("AB");
            writer.Flush();

            Assert.Equal(new byte[] { 0, 0, 1, 2, 1, 2, 1, 2, 3, 4, 5, 6, (byte)'A', (byte)'B', 0 }, stream.ToArray());

            stream.Position = 0;
            var reader = new BinaryReaderBigEndian(stream);
            Assert.Equal(258, reader.ReadInt32());
            Assert.Equal(0x0102, reader.ReadUInt16());
            Assert.Equal(0x01020304u, reader.ReadUInt32());
            // The trailing string is not read back; only the numbers and raw bytes round-trip
            // here.
            Assert.Equal(new byte[] { 5, 6 }, reader.ReadBytes(2));
        }

        [Fact]
        public void StringReaderStopsAtTheZeroThatTheWriterAppends()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriterStringWithZero(stream);
            writer.Write("first");
            // A null string is read back as "", so the reader still finds a terminator and the
            // next string starts right after it.
            writer.Write((string)null);
            writer.Write("second");
            writer.Flush();

            stream.Position = 0;
            var reader = new BinaryReaderString(stream);
            Assert.Equal("first", reader.ReadString());
            Assert.Equal("", reader.ReadString());
            Assert.Equal("second", reader.ReadString());
        }
    }
}
