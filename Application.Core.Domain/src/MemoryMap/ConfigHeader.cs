using System.Collections.Generic;

namespace Application.Core.Domain.MemoryMap
{
    /// <summary>
    /// Header of the memory image: the section of every ParamType present.
    /// </summary>
    public class ConfigHeader
    {
        public ConfigHeader()
        {
            SectionRanges = new List<SectionRange>();
        }

        public IList<SectionRange> SectionRanges { get; set; }
    }
} // namespace Application.Core.Domain.MemoryMap
