/*
 * Single Str32 parameter at index 194, right after the 16 partition names that end at 193.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPrimaryServerPhoneNumber : Str32Param
    {
        public CpxPrimaryServerPhoneNumber()
            : base(CpxParamIndexes.PrimaryServerPhoneNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
