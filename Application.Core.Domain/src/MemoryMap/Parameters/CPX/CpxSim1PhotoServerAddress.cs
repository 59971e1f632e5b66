/*
 * Single Str64 parameter at index 12; its port is the Str8 parameter at index 8.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSim1PhotoServerAddress : Str64Param
    {
        public CpxSim1PhotoServerAddress()
            : base(CpxParamIndexes.Sim1PhotoServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
