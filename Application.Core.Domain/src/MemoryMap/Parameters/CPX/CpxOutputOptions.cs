/*
 * Per-output option word, 32 Dword entries at indexes 436 to 467: bit 0 is the disable flag and
 * the upper half of the word assigns partitions.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxOutputOptions : DwordParam
    {
        public CpxOutputOptions()
            : base(CpxParamIndexes.OutputOptions)
        {
        }

        public override int ElementCount => CpxParamIndexes.OutputOptionsCount;

        public bool IsDisabled
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        /// <summary>
        /// Partition bits start at bit 16.
        /// </summary>
        public void SetPartition(short partition, bool isAssigned)
        {
            // Same layout as the input options: partition 2 sets or clears bit 18.
            SetBit(16 + partition, isAssigned);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
