namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Starts ("1") or stops ("0") listening for radio frames of new devices.
    /// </summary>
    public class SnapPacket_WL : SnapPacketBase
    {
        public override string Command => "WL";

        public bool Listening { get; set; }

        public override string GetPayload()
        {
            return Listening ? "1" : "0";
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            Listening = payload == "1";
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
