/*
 * Binds the CPX index for the SMS mode used after unsuccessful attempts to a DwordParam; all
 * reading and writing is inherited.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsModeAfterUnsuccessulgAttempts : DwordParam
    {
        public CpxSmsModeAfterUnsuccessulgAttempts()
            : base(CpxParamIndexes.SmsModeAfterUnsuccessulgAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
