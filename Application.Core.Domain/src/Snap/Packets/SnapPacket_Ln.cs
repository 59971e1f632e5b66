namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Puts the panel back into its normal mode; the request carries no payload.
    /// </summary>
    public class SnapPacket_Ln : SnapPacketBase
    {
        public override string Command => "Ln";

        public override string GetPayload()
        {
            return string.Empty;
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
