/*
 * Single Str64 parameter at index 9, the first of the three primary APN settings at 9, 10 and 11.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPrimaryNameApn : Str64Param
    {
        public CpxPrimaryNameApn()
            : base(CpxParamIndexes.PrimaryNameApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
