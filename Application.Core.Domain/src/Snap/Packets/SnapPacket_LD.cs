/*
 * Builds and parses the comma-separated list of device ids for the "LD" packet. GetPayload writes
 * DevicesToRemoveIds, and ReadPayload keeps the raw text in Data and rebuilds the array from it.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Removes the listed devices from the panel; the payload is their ids separated by commas.
    /// </summary>
    public class SnapPacket_LD : SnapPacketBase
    {
        public override string Command => "LD";

        public int[] DevicesToRemoveIds { get; set; }

        public SnapPacket_LD()
        {
            // The empty array lets GetPayload return "" for a packet whose ids were never set.
            DevicesToRemoveIds = new int[0];
        }

        public override string GetPayload()
        {
            return string.Join(",", DevicesToRemoveIds.Select(id => id.ToString(CultureInfo.InvariantCulture)));
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            // A null payload reads as no ids. RemoveEmptyEntries drops empty pieces, so "3,,7,"
            // gives [3, 7]. A piece that is not an integer makes int.Parse throw.
            DevicesToRemoveIds = (payload ?? string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => int.Parse(id, CultureInfo.InvariantCulture))
                .ToArray();
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
