/*
 * Per-partition option byte, 16 Byte entries at indexes 420 to 435, with four independent flags in
 * bits 0 to 3; the class defines no accessor for bits 4 to 7.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPartitionOptions : ByteParam
    {
        public CpxPartitionOptions()
            : base(CpxParamIndexes.PartitionOptions)
        {
        }

        public override int ElementCount => CpxParamIndexes.PartitionOptionsCount;

        public bool IsDisable
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        /// <summary>
        /// Bits 1 and 2 are separate flags for entry and exit, so either can be set without the
        /// other.
        /// </summary>
        public bool IsNotSoundSignalingOfTimeForEntry
        {
            get => GetBit(1);
            set => SetBit(1, value);
        }

        public bool IsNotSoundSignalingOfTimeForExit
        {
            get => GetBit(2);
            set => SetBit(2, value);
        }

        public bool IsDefault
        {
            get => GetBit(3);
            set => SetBit(3, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
