using System.Globalization;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Removes every radio device of one list; the payload is the list.
    /// </summary>
    public class SnapPacket_WX : SnapPacketBase
    {
        public override string Command => "WX";

        public SnapK_WirelessDeviceType DeviceType { get; set; }

        public override string GetPayload()
        {
            return ((int)DeviceType).ToString(CultureInfo.InvariantCulture);
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            DeviceType = (SnapK_WirelessDeviceType)int.Parse(payload, CultureInfo.InvariantCulture);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
