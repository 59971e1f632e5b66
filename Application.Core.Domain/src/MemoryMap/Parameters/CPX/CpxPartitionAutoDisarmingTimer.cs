/*
 * Same CpxPartitionTimer encoding as the auto-arming timer, on the next 16 Dword entries, indexes
 * 500 to 515.
 */
namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPartitionAutoDisarmingTimer : CpxPartitionTimer
    {
        public CpxPartitionAutoDisarmingTimer()
            : base(CpxParamIndexes.PartitionAutoDisarmingTimer)
        {
        }

        public override int ElementCount => CpxParamIndexes.PartitionAutoDisarmingTimerCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
