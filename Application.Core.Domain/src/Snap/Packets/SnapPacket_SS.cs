namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Runs a smart-home scene by name; the payload is the result ("1" when the scene was run,
    /// "0" in the request), ';' and the scene name.
    /// </summary>
    public class SnapPacket_SS : SnapPacketBase
    {
        public override string Command => "SS";

        public string Name { get; set; }

        public bool Result { get; set; }

        public override string GetPayload()
        {
            return (Result ? "1;" : "0;") + (Name ?? string.Empty);
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            payload = payload ?? string.Empty;
            var separator = payload.IndexOf(';');
            Result = separator > 0 && payload.Substring(0, separator) == "1";
            Name = separator < 0 ? payload : payload.Substring(separator + 1);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
