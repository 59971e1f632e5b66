/*
 * Single Str8 parameter at index 10, paired with the SIM 2 photo server address at Str64 index 13.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSim2PhotoServerPort : Str8Param
    {
        public CpxSim2PhotoServerPort()
            : base(CpxParamIndexes.Sim2PhotoServerPort)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
