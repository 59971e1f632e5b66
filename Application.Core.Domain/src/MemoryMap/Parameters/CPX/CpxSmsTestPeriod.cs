/*
 * Binds the CPX SMS test period index to a DwordParam, inheriting all storage and encoding from
 * that base.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsTestPeriod : DwordParam
    {
        public CpxSmsTestPeriod()
            : base(CpxParamIndexes.SmsTestPeriod)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
