using System.Collections.Generic;
using Application.Core.Domain.Snap.Packets;

namespace Application.Core.Domain.SmartDevices
{
    /// <summary>
    /// Result of pairing or unpairing smart devices: the sections parsed from the panel's reply
    /// and the devices it reported.
    /// </summary>
    public class SmartDevicesDetectModel
    {
        public ICollection<SectionValue> PacketData { get; set; }
        public ICollection<SmartDevice> ReturnedDevices { get; set; }
    }
}
