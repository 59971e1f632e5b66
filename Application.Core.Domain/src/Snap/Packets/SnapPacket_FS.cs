namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Makes the firmware image sent before (Firmware memory area) the one the device starts
    /// next; the payload is the result: "1" when the image was complete and taken, "0" otherwise
    /// and in the request.
    /// </summary>
    public class SnapPacket_FS : SnapPacketBase
    {
        public override string Command => "FS";

        public bool Result { get; set; }

        public override string GetPayload()
        {
            return Result ? "1" : "0";
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            Result = payload == "1";
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
