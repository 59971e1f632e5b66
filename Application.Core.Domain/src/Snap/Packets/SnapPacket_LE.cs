using System.Globalization;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Removes every device of one SnapL_DeviceType; the payload is the type.
    /// </summary>
    public class SnapPacket_LE : SnapPacketBase
    {
        public override string Command => "LE";

        public SnapL_DeviceType DeviceType { get; set; }

        public override string GetPayload()
        {
            return ((int)DeviceType).ToString(CultureInfo.InvariantCulture);
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            DeviceType = (SnapL_DeviceType)int.Parse(payload, CultureInfo.InvariantCulture);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
