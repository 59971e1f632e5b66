namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Writes a block of a memory area; the answer repeats area, index and offset with Result set
    /// when the device accepted the block.
    /// </summary>
    public class SnapPacket_MW : SnapMemoryPacketBase
    {
        public override string Command => "MW";
    }
} // namespace Application.Core.Domain.Snap.Packets
