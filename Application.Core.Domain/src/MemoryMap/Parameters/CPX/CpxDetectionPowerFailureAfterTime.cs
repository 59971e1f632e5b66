/*
 * Binds the double-word parameter at CpxParamIndexes.DetectionPowerFailureAfterTime to a typed
 * wrapper; a Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxDetectionPowerFailureAfterTime : DwordParam
    {
        public CpxDetectionPowerFailureAfterTime()
            : base(CpxParamIndexes.DetectionPowerFailureAfterTime)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
