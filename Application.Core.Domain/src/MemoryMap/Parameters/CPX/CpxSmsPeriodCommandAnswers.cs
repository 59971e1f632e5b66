/*
 * Binds the CPX SMS command-answer period index to a Str16Param, so the value is held as a string,
 * not a number.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsPeriodCommandAnswers : Str16Param
    {
        public CpxSmsPeriodCommandAnswers()
            : base(CpxParamIndexes.SmsPeriodCommandAnswers)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
