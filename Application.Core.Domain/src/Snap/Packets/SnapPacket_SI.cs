using System.Globalization;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Reads the layout of the smart-home sectors: sector size, largest script, number of
    /// scripts and the bit vector of valid scripts (bit n: sector n), separated by ';' (zeros in
    /// the request).
    /// </summary>
    public class SnapPacket_SI : SnapPacketBase
    {
        public override string Command => "SI";

        public ushort SectorSize { get; set; }

        public ushort MaxScriptSize { get; set; }

        public byte MaxScriptsCount { get; set; }

        public uint ValidScriptsBitvector { get; set; }

        public override string GetPayload()
        {
            return string.Join(";",
                SectorSize.ToString(CultureInfo.InvariantCulture),
                MaxScriptSize.ToString(CultureInfo.InvariantCulture),
                MaxScriptsCount.ToString(CultureInfo.InvariantCulture),
                ValidScriptsBitvector.ToString(CultureInfo.InvariantCulture));
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            var parts = (payload ?? string.Empty).Split(';');
            SectorSize = ushort.Parse(parts[0], CultureInfo.InvariantCulture);
            MaxScriptSize = ushort.Parse(parts[1], CultureInfo.InvariantCulture);
            MaxScriptsCount = byte.Parse(parts[2], CultureInfo.InvariantCulture);
            ValidScriptsBitvector = uint.Parse(parts[3], CultureInfo.InvariantCulture);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
