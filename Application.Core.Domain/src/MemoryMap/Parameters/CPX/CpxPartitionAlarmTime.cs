/*
 * Per-partition alarm time: 16 Dword entries at indexes 468 to 483, the first of four back-to-back
 * partition blocks.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPartitionAlarmTime : DwordParam
    {
        public CpxPartitionAlarmTime()
            : base(CpxParamIndexes.PartitionAlarmTime)
        {
        }

        public override int ElementCount => CpxParamIndexes.PartitionAlarmTimeCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
