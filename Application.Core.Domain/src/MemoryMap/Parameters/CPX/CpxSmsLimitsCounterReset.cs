/*
 * Single Dword parameter at index 598 with a public Default constant, typed uint to match the
 * Dword Value.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsLimitsCounterReset : DwordParam
    {
        public const uint Default = 8640000;

        public CpxSmsLimitsCounterReset()
            : base(CpxParamIndexes.SmsLimitsCounterReset)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
