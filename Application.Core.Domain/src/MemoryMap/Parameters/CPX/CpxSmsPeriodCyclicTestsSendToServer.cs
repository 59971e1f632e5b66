/*
 * Binds the CPX period for cyclic tests sent to the server by SMS to a Str16Param, adding nothing
 * beyond the index.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsPeriodCyclicTestsSendToServer : Str16Param
    {
        public CpxSmsPeriodCyclicTestsSendToServer()
            : base(CpxParamIndexes.SmsPeriodCyclicTestsSendToServer)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
