namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Checks the firmware update code; the payload is the result ("1" when the device accepts
    /// the code, "0" in the request), ';' and the code.
    /// </summary>
    public class SnapPacket_FC : SnapPacketBase
    {
        public override string Command => "FC";

        public string Code { get; set; }

        public bool Result { get; set; }

        public override string GetPayload()
        {
            return (Result ? "1;" : "0;") + (Code ?? string.Empty);
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            payload = payload ?? string.Empty;
            var separator = payload.IndexOf(';');
            Result = separator > 0 && payload.Substring(0, separator) == "1";
            Code = separator < 0 ? payload : payload.Substring(separator + 1);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
