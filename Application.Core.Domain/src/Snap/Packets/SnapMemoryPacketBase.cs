using System;
using System.Globalization;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// A block of one memory area. The payload is area, index, offset, total, result ("1" or
    /// "0"), code and the block's bytes as hexadecimal digits, separated by ';'. Index picks the
    /// record of the area (AllIndexes: the whole area), Offset is the block's position in the
    /// record, Total the record's length, Code the access code the area needs (empty when none).
    /// A record longer than one block moves in several packets, each answered by the device.
    /// </summary>
    public abstract class SnapMemoryPacketBase : SnapPacketBase
    {
        public const int AllIndexes = -1;

        public SnapMemoryArea Area { get; set; }

        public int Index { get; set; }

        public int Offset { get; set; }

        public int Total { get; set; }

        public bool Result { get; set; }

        public string Code { get; set; }

        public byte[] Bytes { get; set; } = new byte[0];

        public override string GetPayload()
        {
            return string.Join(";",
                ((int)Area).ToString(CultureInfo.InvariantCulture),
                Index.ToString(CultureInfo.InvariantCulture),
                Offset.ToString(CultureInfo.InvariantCulture),
                Total.ToString(CultureInfo.InvariantCulture),
                Result ? "1" : "0",
                Code ?? string.Empty,
                Convert.ToHexString(Bytes ?? new byte[0]));
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            var parts = (payload ?? string.Empty).Split(';');
            Area = (SnapMemoryArea)int.Parse(parts[0], CultureInfo.InvariantCulture);
            Index = int.Parse(parts[1], CultureInfo.InvariantCulture);
            Offset = int.Parse(parts[2], CultureInfo.InvariantCulture);
            Total = int.Parse(parts[3], CultureInfo.InvariantCulture);
            Result = parts[4] == "1";
            Code = parts[5];
            Bytes = Convert.FromHexString(parts[6]);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
