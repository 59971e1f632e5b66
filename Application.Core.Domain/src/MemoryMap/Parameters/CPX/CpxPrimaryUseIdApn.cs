/*
 * Single Str64 parameter at index 10, between the primary APN name and its user password.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPrimaryUseIdApn : Str64Param
    {
        public CpxPrimaryUseIdApn()
            : base(CpxParamIndexes.PrimaryUseIdApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
