/*
 * Binds the CPX period for SMS events sent to the server to a Str16Param; the base type handles
 * all encoding.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsPeriodEventsSentToServer : Str16Param
    {
        public CpxSmsPeriodEventsSentToServer()
            : base(CpxParamIndexes.SmsPeriodEventsSentToServer)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
