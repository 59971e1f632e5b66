/*
 * Per-partition name array: 16 Str32 entries at indexes 178 to 193, right after the 32 output
 * names.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPartitionName : Str32Param
    {
        public CpxPartitionName()
            : base(CpxParamIndexes.PartitionName)
        {
        }

        public override int ElementCount => CpxParamIndexes.PartitionNameCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
