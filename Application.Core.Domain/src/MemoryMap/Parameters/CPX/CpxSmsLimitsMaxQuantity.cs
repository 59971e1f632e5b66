/*
 * Single Dword parameter at index 599, directly after the counter reset, with a public Default of
 * 50.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsLimitsMaxQuantity : DwordParam
    {
        public const uint Default = 50;

        public CpxSmsLimitsMaxQuantity()
            : base(CpxParamIndexes.SmsLimitsMaxQuantity)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
