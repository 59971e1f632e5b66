/*
 * Per-input option word, 128 Dword entries at indexes 147 to 274 in the DevicesWithZone group:
 * bits 0 to 4 are independent flags, and bits from 16 upward record which partitions the input
 * belongs to.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxInputOptions : DwordParam
    {
        public CpxInputOptions()
            : base(CpxParamIndexes.InputOptions)
        {
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.InputOptionsCount;

        public bool IsDisabled
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        public bool IsInterlockingAfterTimeForExit
        {
            get => GetBit(1);
            set => SetBit(1, value);
        }

        public bool IsAlarmAfterTimeForExit
        {
            get => GetBit(2);
            set => SetBit(2, value);
        }

        public bool IsIgnoreDuringArming
        {
            get => GetBit(3);
            set => SetBit(3, value);
        }

        public bool IsChime
        {
            get => GetBit(4);
            set => SetBit(4, value);
        }

        /// <summary>
        /// Partition bits start at bit 16.
        /// </summary>
        public void SetPartition(short partition, bool isAssigned)
        {
            // Partition p maps to bit 16 + p, so partition 3 is bit 19; the partition arrays hold
            // 16 entries, and partition numbers 0 to 15 land on bits 16 to 31, the upper half of
            // the word.
            SetBit(16 + partition, isAssigned);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
