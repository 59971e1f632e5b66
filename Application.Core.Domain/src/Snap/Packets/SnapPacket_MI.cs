using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Lists the records in use in a memory area (e.g. the ids of the users); the payload is the
    /// area and ';' followed by the indexes separated by commas (none in the request).
    /// </summary>
    public class SnapPacket_MI : SnapPacketBase
    {
        public override string Command => "MI";

        public SnapMemoryArea Area { get; set; }

        public List<int> Indexes { get; set; } = new List<int>();

        public override string GetPayload()
        {
            return ((int)Area).ToString(CultureInfo.InvariantCulture) + ";" + string.Join(",", Indexes.Select(i => i.ToString(CultureInfo.InvariantCulture)));
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            var parts = (payload ?? string.Empty).Split(new[] { ';' }, 2);
            Area = (SnapMemoryArea)int.Parse(parts[0], CultureInfo.InvariantCulture);
            Indexes = (parts.Length > 1 ? parts[1] : string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(i => int.Parse(i, CultureInfo.InvariantCulture))
                .ToList();
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
