/*
 * Binds the double-word parameter at CpxParamIndexes.EthernetPrimaryServerInterval to a typed
 * wrapper; a Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetPrimaryServerInterval : DwordParam
    {
        public CpxEthernetPrimaryServerInterval()
            : base(CpxParamIndexes.EthernetPrimaryServerInterval)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
