// SnapPacket_Lr shares this file because its file name would differ from this one only in case.
namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Reads the sections of one device; the answer's Data holds the device's sections. The
    /// request's Data is the device id, optionally followed by ';' and sections saying what to
    /// read (a Mode section, or one Command section per advanced parameter); the answer's Data is
    /// the id, ';' and the sections as SnapSections writes them (an Error section first when the
    /// panel refused).
    /// </summary>
    public class SnapPacket_LR : SnapPacketBase
    {
        public override string Command => "LR";

        public SnapPacket_LR()
        {
        }

        public SnapPacket_LR(string data)
        {
            Data = data;
        }
    }

    /// <summary>
    /// Result of a smart device detection. The payload is "1;" or "0;" followed by the detected
    /// device's data: Result tells whether the panel has left the detection mode by itself, Data
    /// is the device's data ("0" or empty while nothing has been detected).
    /// </summary>
    public class SnapPacket_Lr : SnapPacketBase
    {
        public override string Command => "Lr";

        public bool Result { get; set; }

        public override string GetPayload()
        {
            return (Result ? "1;" : "0;") + (Data ?? string.Empty);
        }

        public override void ReadPayload(string payload)
        {
            payload = payload ?? string.Empty;
            var separator = payload.IndexOf(';');
            if (separator < 0)
            {
                Result = false;
                Data = payload;
                return;
            }

            Result = payload.Substring(0, separator) == "1";
            Data = payload.Substring(separator + 1);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
