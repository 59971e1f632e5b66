using System.Globalization;
using Application.Core.Domain.Device;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Reads one identifier of the device. The payload is the DeviceInfo number, ';' and the
    /// value (empty in the request); Data is the value: numbers as hexadecimal text, the
    /// reference string and reference key as they are.
    /// </summary>
    public class SnapPacket_DI : SnapPacketBase
    {
        public override string Command => "DI";

        public DeviceInfo Info { get; set; }

        public override string GetPayload()
        {
            return ((int)Info).ToString(CultureInfo.InvariantCulture) + ";" + (Data ?? string.Empty);
        }

        public override void ReadPayload(string payload)
        {
            var parts = (payload ?? string.Empty).Split(new[] { ';' }, 2);
            Info = (DeviceInfo)int.Parse(parts[0], CultureInfo.InvariantCulture);
            Data = parts.Length > 1 ? parts[1] : string.Empty;
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
