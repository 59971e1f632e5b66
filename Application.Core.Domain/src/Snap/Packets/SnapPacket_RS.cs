namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Restarts the device; the request carries no payload and the device answers before it
    /// restarts.
    /// </summary>
    public class SnapPacket_RS : SnapPacketBase
    {
        public override string Command => "RS";

        public override string GetPayload()
        {
            return string.Empty;
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
