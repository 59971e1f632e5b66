/*
 * Binds the double-word parameter at CpxParamIndexes.ChirpOptionsSignalDuration to a typed
 * wrapper; a Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxChirpOptionsSignalDuration : DwordParam
    {
        public CpxChirpOptionsSignalDuration()
            : base(CpxParamIndexes.ChirpOptionsSignalDuration)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
