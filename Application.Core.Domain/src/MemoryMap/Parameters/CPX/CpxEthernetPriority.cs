/*
 * Binds the single-byte parameter at CpxParamIndexes.EthernetPriority to a typed wrapper; a Config
 * that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetPriority : ByteParam
    {
        public CpxEthernetPriority()
            : base(CpxParamIndexes.EthernetPriority)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
