/*
 * Computes CRC-32 checksums with a 256-entry table built once when the class is first used; both
 * overloads run the same byte loop over an array.
 */
using System.Collections.Generic;
using System.Linq;

namespace Application.Core.Services
{
    /// <summary>
    /// CRC-32 (IEEE 802.3: reflected polynomial 0xEDB88320, initial value and final XOR
    /// 0xFFFFFFFF).
    /// </summary>
    public class CrcService : ICrcService
    {
        private const uint Polynomial = 0xEDB88320;

        private static readonly uint[] Table = CreateTable();

        public uint GetCrc32(byte[] data, int offset, int length)
        {
            // A negative length means up to the end of the data: with 10 bytes and offset 2 the
            // checksum covers 8 bytes.
            if (length < 0)
            {
                length = data.Length - offset;
            }

            var crc = 0xFFFFFFFF;
            for (var i = offset; i < offset + length; i++)
            {
                // Each byte picks a table entry by the low 8 bits of the running value XOR the
                // byte.
                crc = (crc >> 8) ^ Table[(crc ^ data[i]) & 0xFF];
            }

            return ~crc;
        }

        public uint GetCrc32(IEnumerable<byte> data, int offset, int length)
        {
            // The sequence is turned into an array first, then handled like any array.
            return GetCrc32(data.ToArray(), offset, length);
        }

        private static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < table.Length; i++)
            {
                var value = i;
                for (var bit = 0; bit < 8; bit++)
                {
                    value = (value & 1) != 0 ? (value >> 1) ^ Polynomial : value >> 1;
                }

                table[i] = value;
            }

            return table;
        }
    }
}
