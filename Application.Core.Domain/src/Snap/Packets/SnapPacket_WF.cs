using System.Globalization;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Asks for the radio frame heard since listening started; the payload is empty while none
    /// was heard (and in the request), otherwise serial number, sync counter and resync value
    /// separated by ';'.
    /// </summary>
    public class SnapPacket_WF : SnapPacketBase
    {
        public override string Command => "WF";

        public bool Heard { get; set; }

        public uint SerialNumber { get; set; }

        public uint Sync { get; set; }

        public uint ReSync { get; set; }

        public override string GetPayload()
        {
            if (!Heard)
            {
                return string.Empty;
            }

            return string.Join(";",
                SerialNumber.ToString(CultureInfo.InvariantCulture),
                Sync.ToString(CultureInfo.InvariantCulture),
                ReSync.ToString(CultureInfo.InvariantCulture));
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            Heard = !string.IsNullOrEmpty(payload);
            if (!Heard)
            {
                return;
            }

            var parts = payload.Split(';');
            SerialNumber = uint.Parse(parts[0], CultureInfo.InvariantCulture);
            Sync = uint.Parse(parts[1], CultureInfo.InvariantCulture);
            ReSync = uint.Parse(parts[2], CultureInfo.InvariantCulture);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
