/*
 * Single Str8 parameter at index 9, two slots after the SIM 1 PIN at 7.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSim2CardPin : Str8Param
    {
        public CpxSim2CardPin()
            : base(CpxParamIndexes.Sim2CardPin)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
