using System;
using System.Collections.Generic;

namespace Application.Core.Domain.History
{
    /// <summary>
    /// The content of one history sector. In its stored form a page is its sequential number
    /// (four bytes), the entry count (two bytes) and the entries, each as size (two bytes), event
    /// frame and CRC (four bytes); all numbers little-endian.
    /// </summary>
    public class HistoryPage
    {
        public const int HeaderLength = 6;

        public int SequentialNumber { get; set; }

        public List<HistoryEntry> HistoryEntries { get; set; }

        public HistoryPage()
        {
            HistoryEntries = new List<HistoryEntry>();
        }

        /// <summary>
        /// Reads the page that starts at offset and returns its length in bytes, or 0 when the data
        /// there holds no complete page.
        /// </summary>
        public static int TryRead(byte[] data, int offset, out HistoryPage page)
        {
            page = null;
            if (data == null || offset < 0 || offset + HeaderLength > data.Length)
                return 0;

            var result = new HistoryPage
            {
                SequentialNumber = BitConverter.ToInt32(data, offset)
            };
            int count = BitConverter.ToUInt16(data, offset + 4);
            var position = offset + HeaderLength;
            for (var i = 0; i < count; i++)
            {
                if (position + 2 > data.Length)
                    return 0;

                var size = BitConverter.ToUInt16(data, position);
                position += 2;
                if (position + size + 4 > data.Length)
                    return 0;

                var frame = new byte[size];
                Array.Copy(data, position, frame, 0, size);
                position += size;
                result.HistoryEntries.Add(new HistoryEntry
                {
                    DataSize = size,
                    EventFrame = frame,
                    Crc = BitConverter.ToUInt32(data, position)
                });
                position += 4;
            }

            page = result;
            return position - offset;
        }
    }
} // namespace Application.Core.Domain.History
