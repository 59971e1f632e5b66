using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// One section of a SNAP-L device packet: its kind and its values, kept as invariant text as
    /// they travel in the packet. A section may carry no value, one value or several.
    /// </summary>
    public class SectionValue
    {
        public SectionType Type { get; set; }

        public List<string> Values { get; set; }

        /// <summary>
        /// The first value, or an empty string for a section without values.
        /// </summary>
        public string Value => Values.FirstOrDefault() ?? string.Empty;

        public SectionValue()
        {
            Values = new List<string>();
        }

        public SectionValue(SectionType type, params object[] values)
        {
            Type = type;
            Values = (values ?? new object[0])
                .Select(v => Convert.ToString(v, CultureInfo.InvariantCulture) ?? string.Empty)
                .ToList();
        }

        /// <summary>
        /// Takes over the kind and the values of another section, so holders of this object see
        /// them.
        /// </summary>
        public void CopyFrom(SectionValue other)
        {
            Type = other.Type;
            Values = new List<string>(other.Values);
        }

        public override string ToString()
        {
            return $"{Type}:{string.Join(",", Values)}";
        }
    }
} // namespace Application.Core.Domain.Snap.Packets
