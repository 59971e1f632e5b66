using System.Globalization;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Switches the panel into a SnapL_ControlPanelMode for the devices of one SnapL_DeviceType;
    /// the payload is the mode, ';' and the type.
    /// </summary>
    public class SnapPacket_LM : SnapPacketBase
    {
        public override string Command => "LM";

        public SnapL_ControlPanelMode Mode { get; set; }

        public SnapL_DeviceType DeviceType { get; set; }

        public override string GetPayload()
        {
            return ((int)Mode).ToString(CultureInfo.InvariantCulture) + ";" + ((int)DeviceType).ToString(CultureInfo.InvariantCulture);
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            var parts = (payload ?? string.Empty).Split(';');
            Mode = (SnapL_ControlPanelMode)int.Parse(parts[0], CultureInfo.InvariantCulture);
            DeviceType = (SnapL_DeviceType)int.Parse(parts[1], CultureInfo.InvariantCulture);
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
