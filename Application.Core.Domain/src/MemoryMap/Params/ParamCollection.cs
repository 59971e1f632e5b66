using System.Collections.Generic;

namespace Application.Core.Domain.MemoryMap.Params
{
    /// <summary>
    /// The parameters of one ParamType kept by a Config, in the order they were added.
    /// </summary>
    public class ParamCollection
    {
        public ParamCollection(ParamType type)
        {
            Type = type;
            Params = new List<Param>();
        }

        public ParamType Type { get; }

        public IList<Param> Params { get; set; }
    }
} // namespace Application.Core.Domain.MemoryMap.Params
