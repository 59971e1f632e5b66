/*
 * Maps the input-name array, 128 Str32 entries at indexes 17 to 144, into the DevicesWithZone
 * group; it adds no field logic of its own.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxInputName : Str32Param
    {
        public CpxInputName()
            : base(CpxParamIndexes.InputName)
        {
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.InputNameCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
