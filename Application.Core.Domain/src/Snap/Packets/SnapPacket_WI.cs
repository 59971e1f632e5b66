using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Lists the numbers of the radio devices of one list; the payload is the list, ';' and the
    /// numbers separated by commas (none in the request).
    /// </summary>
    public class SnapPacket_WI : SnapPacketBase
    {
        public override string Command => "WI";

        public SnapK_WirelessDeviceType DeviceType { get; set; }

        public List<uint> Ids { get; set; } = new List<uint>();

        public override string GetPayload()
        {
            return ((int)DeviceType).ToString(CultureInfo.InvariantCulture) + ";" + string.Join(",", Ids.Select(id => id.ToString(CultureInfo.InvariantCulture)));
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            var parts = (payload ?? string.Empty).Split(new[] { ';' }, 2);
            DeviceType = (SnapK_WirelessDeviceType)int.Parse(parts[0], CultureInfo.InvariantCulture);
            Ids = (parts.Length > 1 ? parts[1] : string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => uint.Parse(id, CultureInfo.InvariantCulture))
                .ToList();
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
