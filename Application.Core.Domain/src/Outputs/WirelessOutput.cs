/*
 * An output of a control panel on a radio device (siren, output module). It writes a
 * WirelessOutput marker so IOutput reads it back from JSON as this class; Clone also clones the
 * radio device.
 */
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.WirelessDevices;
using Newtonsoft.Json;

namespace Application.Core.Domain.Outputs
{
    public class WirelessOutput : ICpxWirelessOutput
    {
        public ushort Id { get; set; }
        public string Name { get; set; }
        public OutputType Type { get; set; }
        public uint Duration { get; set; }
        public bool IsBistable { get; set; }
        public bool IsEmergencyButtonFire { get; set; }
        public bool IsEmergencyButtonHelp { get; set; }
        public bool IsEmergencyButtonPanic { get; set; }
        public IDictionary<short, bool> Partitions { get; set; } = new Dictionary<short, bool>();
        public ICollection<SectionValue> SnapLSections { get; set; } = new List<SectionValue>();
        public WirelessDevice WirelessDevice { get; set; }
        public ushort OutputNumberOffset { get; set; }

        [JsonProperty(nameof(WirelessOutput))]
        private bool IsWirelessOutput => true;

        public object Clone()
        {
            var clone = (WirelessOutput)MemberwiseClone();
            clone.Partitions = Partitions == null ? null : new Dictionary<short, bool>(Partitions);
            clone.SnapLSections = SnapLSections == null ? null : SnapLSections.ToList();
            clone.WirelessDevice = WirelessDevice?.Clone() as WirelessDevice;
            return clone;
        }

        /// <summary>
        /// The same output on the same radio device; the output settings kept in the
        /// configuration are compared there.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is WirelessOutput output
                && output.Id == Id
                && output.OutputNumberOffset == OutputNumberOffset
                && Equals(output.WirelessDevice, WirelessDevice);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
