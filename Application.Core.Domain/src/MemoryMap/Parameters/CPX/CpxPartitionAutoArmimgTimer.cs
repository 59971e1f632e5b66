/*
 * Applies the CpxPartitionTimer encoding to the 16 Dword entries at 484 to 499; a Time of 07:30
 * stores 450 minutes in the low 16 bits.
 */
namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPartitionAutoArmimgTimer : CpxPartitionTimer
    {
        public CpxPartitionAutoArmimgTimer()
            : base(CpxParamIndexes.PartitionAutoArmimgTimer)
        {
        }

        public override int ElementCount => CpxParamIndexes.PartitionAutoArmimgTimerCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
