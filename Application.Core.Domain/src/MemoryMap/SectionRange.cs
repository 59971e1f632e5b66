using Application.Core.Domain.MemoryMap.Params;

namespace Application.Core.Domain.MemoryMap
{
    /// <summary>
    /// Where the parameters of one ParamType lie in the memory image: Length bytes from Offset.
    /// </summary>
    public class SectionRange
    {
        public ParamType ParamType { get; set; }

        public int Offset { get; set; }

        public int Length { get; set; }
    }
} // namespace Application.Core.Domain.MemoryMap
