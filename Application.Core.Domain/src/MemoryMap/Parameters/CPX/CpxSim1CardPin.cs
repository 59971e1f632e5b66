/*
 * Single Str8 parameter at index 7; the SIM 2 PIN sits at 9.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSim1CardPin : Str8Param
    {
        public CpxSim1CardPin()
            : base(CpxParamIndexes.Sim1CardPin)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
