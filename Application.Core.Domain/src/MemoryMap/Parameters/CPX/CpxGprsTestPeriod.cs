/*
 * Binds the double-word parameter at CpxParamIndexes.GprsTestPeriod to a typed wrapper; a Config
 * that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxGprsTestPeriod : DwordParam
    {
        public CpxGprsTestPeriod()
            : base(CpxParamIndexes.GprsTestPeriod)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
