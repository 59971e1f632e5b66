namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Asks whether the device, restarted after a firmware swap, runs the new firmware; the
    /// payload is "1" (accepted), "0" (rejected) or empty (not known yet, and in the request).
    /// </summary>
    public class SnapPacket_FA : SnapPacketBase
    {
        public override string Command => "FA";

        public bool? Result { get; set; }

        public override string GetPayload()
        {
            return Result == null ? string.Empty : (Result.Value ? "1" : "0");
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            Result = string.IsNullOrEmpty(payload) ? (bool?)null : payload == "1";
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
