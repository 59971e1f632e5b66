using Application.Core.Domain.Connection;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Checks an access code. The payload is the code, ';' and the AuthorizationType character
    /// the code gives ('0', None, in the request; 'l' while code entry is blocked).
    /// </summary>
    public class SnapPacket_CC : SnapPacketBase
    {
        public override string Command => "CC";

        public string Code { get; set; }

        public AuthorizationType Authorization { get; set; } = AuthorizationType.None;

        public override string GetPayload()
        {
            return (Code ?? string.Empty) + ";" + (char)Authorization;
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            payload = payload ?? string.Empty;
            var separator = payload.LastIndexOf(';');
            Code = separator < 0 ? string.Empty : payload.Substring(0, separator);
            Authorization = separator < 0 || separator + 1 >= payload.Length
                ? AuthorizationType.None
                : (AuthorizationType)payload[separator + 1];
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
