/*
 * Wraps one byte of the per-input mode array (128 Byte entries at indexes 132 to 259,
 * DevicesWithZone group) and splits it into a 7-bit mode and a separate top flag, so writing
 * either part keeps the other.
 */
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxInputMode : ByteParam
    {
        public CpxInputMode()
            : base(CpxParamIndexes.InputMode)
        {
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.InputModeCount;

        /// <summary>
        /// The low seven bits.
        /// </summary>
        public InputMode Mode
        {
            get => (InputMode)(Value & 0x7F);
            // Keeps bit 7 and replaces only the low seven bits: Value 0x85 with a mode of 3
            // becomes 0x80 | 0x03 = 0x83, and a mode of 0x81 is cut to 0x01.
            set => Value = (byte)((Value & 0x80) | ((int)value & 0x7F));
        }

        /// <summary>
        /// Bit 7, the one bit the Mode setter preserves.
        /// </summary>
        public bool IsInterlockingPermanent
        {
            get => GetBit(7);
            set => SetBit(7, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
