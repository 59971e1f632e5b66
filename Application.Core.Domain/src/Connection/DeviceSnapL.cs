using System.Collections.Generic;
using Application.Core.Domain.Snap.Packets;

namespace Application.Core.Domain.Connection
{
    /// <summary>
    /// One device read from a SNAP-L panel: the id the panel gave it and its sections.
    /// </summary>
    public class DeviceSnapL
    {
        public uint Id { get; set; }

        public ICollection<SectionValue> Sections { get; set; }

        public DeviceSnapL(uint id, ICollection<SectionValue> sections)
        {
            Id = id;
            Sections = sections ?? new List<SectionValue>();
        }
    }
} // namespace Application.Core.Domain.Connection
