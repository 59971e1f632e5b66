/*
 * A wired zone of a control panel. Clone copies every setting and gives the copy its own
 * partition map and section list.
 */
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Snap.Packets;

namespace Application.Core.Domain.Inputs
{
    public class CpxWiredInput : ICpxInput
    {
        public short Id { get; set; }
        public string Name { get; set; }
        public InputMode Mode { get; set; }
        /// <summary>
        /// A new zone starts with an empty partition map rather than null. Clone still handles
        /// null, since the setter accepts it.
        /// </summary>
        public IDictionary<short, bool> Partitions { get; set; } = new Dictionary<short, bool>();
        public InputResponseType ResponseType { get; set; }
        public bool IsInterlocking { get; set; }
        public byte InterlockingDisruptions { get; set; }
        public uint Sensitivity { get; set; }
        public bool IsInterlockingPermanent { get; set; }
        public bool IsInterlockingAfterTimeForExit { get; set; }
        public uint Delay { get; set; }
        public bool IsAlarmAfterTimeForExit { get; set; }
        public bool IsIgnoreDuringArming { get; set; }
        public bool IsChime { get; set; }
        public ICollection<SectionValue> SnapLSections { get; set; } = new List<SectionValue>();

        /// <summary>
        /// The method is virtual so that WirelessInput can extend the copy with its radio device
        /// after this method runs.
        /// </summary>
        public virtual object Clone()
        {
            // MemberwiseClone shares the reference-typed members between the original and the
            // copy. The next two lines give the copy its own collections so that editing one zone
            // does not change the other.
            var clone = (CpxWiredInput)MemberwiseClone();
            // Copies the map of partition ids to flags into a new Dictionary. A null map stays
            // null on the copy.
            clone.Partitions = Partitions == null ? null : new Dictionary<short, bool>(Partitions);
            // ToList makes a new List holding the same SectionValue elements. Adding or removing
            // sections on the copy leaves the original collection unchanged.
            clone.SnapLSections = SnapLSections == null ? null : SnapLSections.ToList();
            return clone;
        }
    }
}
