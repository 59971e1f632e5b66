/*
 * Single Str64 parameter at index 13; its port is the Str8 parameter at index 10.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSim2PhotoServerAddress : Str64Param
    {
        public CpxSim2PhotoServerAddress()
            : base(CpxParamIndexes.Sim2PhotoServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
