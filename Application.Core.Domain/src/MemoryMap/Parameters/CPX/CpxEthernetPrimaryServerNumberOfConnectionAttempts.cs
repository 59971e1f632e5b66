/*
 * Binds the double-word parameter at
 * CpxParamIndexes.EthernetPrimaryServerNumberOfConnectionAttempts to a typed wrapper; a Config
 * that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetPrimaryServerNumberOfConnectionAttempts : DwordParam
    {
        public CpxEthernetPrimaryServerNumberOfConnectionAttempts()
            : base(CpxParamIndexes.EthernetPrimaryServerNumberOfConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
