using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Exceptions;
using Application.Core.Utils;

namespace Application.Core.Services
{
    /// <summary>
    /// Records of the device's memory areas, moved block by block with MR, MW and MC.
    /// </summary>
    public partial class SnapService
    {
        /// <summary>
        /// Reads a whole record: blocks are asked for from offset 0 until the record's total
        /// length has arrived. Null when the device has no such record.
        /// </summary>
        private byte[] ReadMemory(SnapMemoryArea area, int index, string code)
        {
            var data = new List<byte>();
            var total = 0;

            do
            {
                var answer = Exchange(new SnapPacket_MR { Area = area, Index = index, Offset = data.Count, Code = code });
                if (!answer.Result)
                {
                    return null;
                }

                total = answer.Total;
                if (answer.Bytes.Length == 0 && data.Count < total)
                {
                    // A block without bytes before the end would ask for the same offset forever.
                    throw new ConnectionException();
                }

                data.AddRange(answer.Bytes);
            }
            while (data.Count < total);

            return data.ToArray();
        }

        /// <summary>
        /// Writes a whole record in blocks of at most blockSize bytes (the device's maximum data
        /// size when blockSize is 0 or less). False as soon as the device refuses a block.
        /// </summary>
        private bool WriteMemory(SnapMemoryArea area, int index, string code, byte[] data, int blockSize = 0)
        {
            if (blockSize <= 0)
            {
                blockSize = (int)GetDeviceInfo(DeviceInfo.ScmdIdSnapMaxDataSize).HexToUInt();
            }

            if (blockSize <= 0)
            {
                blockSize = Math.Max(data.Length, 1);
            }

            var offset = 0;
            do
            {
                var block = data.Skip(offset).Take(blockSize).ToArray();
                var answer = Exchange(new SnapPacket_MW { Area = area, Index = index, Offset = offset, Total = data.Length, Code = code, Bytes = block });
                if (!answer.Result)
                {
                    return false;
                }

                offset += block.Length;
            }
            while (offset < data.Length);

            return true;
        }

        private bool ClearMemory(SnapMemoryArea area, int index, string code, int timeout = 0)
        {
            return Exchange(new SnapPacket_MC { Area = area, Index = index, Code = code }, timeout).Result;
        }
    }
}
