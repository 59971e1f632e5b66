/*
 * Per-partition exit time: 16 Dword entries at indexes 516 to 531, the last partition block before
 * the remote-controller buttons at 532.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPartitionTimeForExit : DwordParam
    {
        public CpxPartitionTimeForExit()
            : base(CpxParamIndexes.PartitionTimeForExit)
        {
        }

        public override int ElementCount => CpxParamIndexes.PartitionTimeForExitCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
