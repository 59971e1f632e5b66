using System.Globalization;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// One radio device of a list: the payload is list, number, serial number, sync counter and
    /// resync value separated by ';' (only list and number are set in a read request).
    /// </summary>
    public abstract class SnapWirelessPacketBase : SnapPacketBase
    {
        public SnapK_WirelessDeviceType DeviceType { get; set; }

        public uint Number { get; set; }

        public uint SerialNumber { get; set; }

        public uint Sync { get; set; }

        public uint Resync { get; set; }

        public override string GetPayload()
        {
            return string.Join(";",
                ((int)DeviceType).ToString(CultureInfo.InvariantCulture),
                Number.ToString(CultureInfo.InvariantCulture),
                SerialNumber.ToString(CultureInfo.InvariantCulture),
                Sync.ToString(CultureInfo.InvariantCulture),
                Resync.ToString(CultureInfo.InvariantCulture));
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            var parts = (payload ?? string.Empty).Split(';');
            DeviceType = (SnapK_WirelessDeviceType)int.Parse(parts[0], CultureInfo.InvariantCulture);
            Number = uint.Parse(parts[1], CultureInfo.InvariantCulture);
            SerialNumber = uint.Parse(parts[2], CultureInfo.InvariantCulture);
            Sync = uint.Parse(parts[3], CultureInfo.InvariantCulture);
            Resync = uint.Parse(parts[4], CultureInfo.InvariantCulture);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
