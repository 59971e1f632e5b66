/*
 * Binds the double-word parameter at CpxParamIndexes.ChirpOptionsDelayBetweenSignals to a typed
 * wrapper; a Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxChirpOptionsDelayBetweenSignals : DwordParam
    {
        public CpxChirpOptionsDelayBetweenSignals()
            : base(CpxParamIndexes.ChirpOptionsDelayBetweenSignals)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
