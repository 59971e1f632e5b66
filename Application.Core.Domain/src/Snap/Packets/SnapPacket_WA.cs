namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Adds a radio device to its list; the answer repeats it with the number the panel gave it.
    /// </summary>
    public class SnapPacket_WA : SnapWirelessPacketBase
    {
        public override string Command => "WA";
    }
} // namespace Application.Core.Domain.Snap.Packets
