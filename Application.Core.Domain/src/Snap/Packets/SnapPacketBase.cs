namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// A SNAP-L request or answer: a two-letter command followed by its payload text. By default
    /// the payload is Data as it is; packets with structured payloads override the two payload
    /// methods.
    /// </summary>
    public abstract class SnapPacketBase
    {
        public abstract string Command { get; }

        public string Data { get; set; }

        public virtual string GetPayload()
        {
            return Data ?? string.Empty;
        }

        public virtual void ReadPayload(string payload)
        {
            Data = payload;
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
