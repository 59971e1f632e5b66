namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Reads a block of a memory area: the request names area, index, offset and code; the answer
    /// carries the block's bytes and the record's total length, Result set when the record exists.
    /// </summary>
    public class SnapPacket_MR : SnapMemoryPacketBase
    {
        public override string Command => "MR";
    }
} // namespace Application.Core.Domain.Snap.Packets
