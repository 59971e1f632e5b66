/*
 * Single Str64 parameter at index 11, the last of the primary APN settings that start at 9.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPrimaryUserPasswordApn : Str64Param
    {
        public CpxPrimaryUserPasswordApn()
            : base(CpxParamIndexes.PrimaryUserPasswordApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
