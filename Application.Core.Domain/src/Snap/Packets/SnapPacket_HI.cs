using System.Globalization;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Asks how many history sectors hold pages; the payload is the access code, ';' and the
    /// count (0 in the request). The sectors are then read newest first as History records 0 up
    /// to the count - 1.
    /// </summary>
    public class SnapPacket_HI : SnapPacketBase
    {
        public override string Command => "HI";

        public string Code { get; set; }

        public int SectorsCount { get; set; }

        public override string GetPayload()
        {
            return (Code ?? string.Empty) + ";" + SectorsCount.ToString(CultureInfo.InvariantCulture);
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            var parts = (payload ?? string.Empty).Split(';');
            Code = parts[0];
            SectorsCount = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0;
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
