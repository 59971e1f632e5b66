namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Reads the radio device with the given number from its list.
    /// </summary>
    public class SnapPacket_WR : SnapWirelessPacketBase
    {
        public override string Command => "WR";
    }
} // namespace Application.Core.Domain.Snap.Packets
