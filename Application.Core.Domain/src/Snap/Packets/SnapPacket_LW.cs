using System.Collections.Generic;
using System.Globalization;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Writes the sections of one device. The payload is the SnapL_DeviceType (EventBus for a
    /// device numbered by the program, SmartDevice for a smart device named by its serial
    /// number), the number, and the sections as SnapSections writes them, separated by ';'. The
    /// answer repeats type and number; its sections are empty, or an Error section (error
    /// character, message) when the panel refused the device.
    /// </summary>
    public class SnapPacket_LW : SnapPacketBase
    {
        public override string Command => "LW";

        public SnapL_DeviceType DeviceType { get; set; }

        public uint Number { get; set; }

        public List<SectionValue> Sections { get; set; } = new List<SectionValue>();

        public override string GetPayload()
        {
            return ((int)DeviceType).ToString(CultureInfo.InvariantCulture) + ";" + Number.ToString(CultureInfo.InvariantCulture) + ";" + SnapSections.Write(Sections);
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            var parts = (payload ?? string.Empty).Split(new[] { ';' }, 3);
            DeviceType = (SnapL_DeviceType)int.Parse(parts[0], CultureInfo.InvariantCulture);
            Number = uint.Parse(parts[1], CultureInfo.InvariantCulture);
            Sections = SnapSections.Read(parts.Length > 2 ? parts[2] : string.Empty);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
