using System;
using System.Globalization;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Sets the device's clock; the payload is the local time as yyyyMMddHHmmss.
    /// </summary>
    public class SnapPacket_ST : SnapPacketBase
    {
        private const string TimeFormat = "yyyyMMddHHmmss";

        public override string Command => "ST";

        public DateTime Time { get; set; }

        public override string GetPayload()
        {
            return Time.ToString(TimeFormat, CultureInfo.InvariantCulture);
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            Time = DateTime.ParseExact(payload, TimeFormat, CultureInfo.InvariantCulture);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
