/*
 * Binds the CPX period for SMS events sent to the user to a Str16Param, adding nothing beyond the
 * index.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsPeriodEventsSentToUser : Str16Param
    {
        public CpxSmsPeriodEventsSentToUser()
            : base(CpxParamIndexes.SmsPeriodEventsSentToUser)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
