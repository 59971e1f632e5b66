/*
 * Binds the double-word parameter at CpxParamIndexes.EthernetTestPeriod to a typed wrapper; a
 * Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetTestPeriod : DwordParam
    {
        public CpxEthernetTestPeriod()
            : base(CpxParamIndexes.EthernetTestPeriod)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
