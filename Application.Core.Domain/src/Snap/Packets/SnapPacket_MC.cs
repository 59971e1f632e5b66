namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Clears a record of a memory area (AllIndexes: the whole area; Config: restore the defaults);
    /// the answer has Result set when the device cleared it.
    /// </summary>
    public class SnapPacket_MC : SnapMemoryPacketBase
    {
        public override string Command => "MC";
    }
} // namespace Application.Core.Domain.Snap.Packets
