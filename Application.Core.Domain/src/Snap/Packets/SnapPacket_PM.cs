namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Asks the programmer (Miniprog) to put the device into programming mode ("P") or back into
    /// diagnostic mode ("D").
    /// </summary>
    public class SnapPacket_PM : SnapPacketBase
    {
        public override string Command => "PM";

        public bool Programming { get; set; }

        public override string GetPayload()
        {
            return Programming ? "P" : "D";
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            Programming = payload == "P";
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
