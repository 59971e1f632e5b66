/*
 * Single Str8 parameter at index 8, kept in the Str8 section with the other port settings.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSim1PhotoServerPort : Str8Param
    {
        public CpxSim1PhotoServerPort()
            : base(CpxParamIndexes.Sim1PhotoServerPort)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
