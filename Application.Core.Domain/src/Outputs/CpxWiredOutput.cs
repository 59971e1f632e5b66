/*
 * A wired output of a control panel. It writes a CpxWiredOutput marker so IOutput reads it back
 * from JSON as this class.
 */
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Snap.Packets;
using Newtonsoft.Json;

namespace Application.Core.Domain.Outputs
{
    public class CpxWiredOutput : ICpxOutput
    {
        public ushort Id { get; set; }
        public string Name { get; set; }
        public OutputType Type { get; set; }
        public uint Duration { get; set; }
        public bool IsBistable { get; set; }
        public bool IsEmergencyButtonFire { get; set; }
        public bool IsEmergencyButtonHelp { get; set; }
        public bool IsEmergencyButtonPanic { get; set; }
        /// <summary>
        /// Starts empty rather than null; Clone still keeps a null value as null.
        /// </summary>
        public IDictionary<short, bool> Partitions { get; set; } = new Dictionary<short, bool>();
        public ICollection<SectionValue> SnapLSections { get; set; } = new List<SectionValue>();

        /// <summary>
        /// The attribute alone makes this private getter serialized, always as true, under the key
        /// that the JsonSubtypes converter on IOutput matches.
        /// </summary>
        [JsonProperty(nameof(CpxWiredOutput))]
        private bool IsCpxWiredOutput => true;

        public object Clone()
        {
            // MemberwiseClone shares the dictionary and the collection with the original, so the
            // next two lines give the clone its own copies, and adding or removing entries on one
            // leaves the other unchanged.
            var clone = (CpxWiredOutput)MemberwiseClone();
            clone.Partitions = Partitions == null ? null : new Dictionary<short, bool>(Partitions);
            clone.SnapLSections = SnapLSections == null ? null : SnapLSections.ToList();
            return clone;
        }
    }
}
