using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Application.Core.Domain.Device;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Reads the extension modules fitted in the device; the payload is their DeviceModule
    /// numbers separated by commas (empty in the request).
    /// </summary>
    public class SnapPacket_DM : SnapPacketBase
    {
        public override string Command => "DM";

        public List<DeviceModule> Modules { get; set; } = new List<DeviceModule>();

        public override string GetPayload()
        {
            return string.Join(",", Modules.Select(m => ((int)m).ToString(CultureInfo.InvariantCulture)));
        }

        public override void ReadPayload(string payload)
        {
            Data = payload;
            Modules = (payload ?? string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(m => (DeviceModule)int.Parse(m, CultureInfo.InvariantCulture))
                .ToList();
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
