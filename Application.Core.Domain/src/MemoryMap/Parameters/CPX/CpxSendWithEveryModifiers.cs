/*
 * Gives the single Byte parameters at 501 and 502 the same four flag accessors in bits 0 to 3;
 * subclasses only pass their index to the protected constructor.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    /// <summary>
    /// The values sent along with every event or test: one flag a value.
    /// </summary>
    public abstract class CpxSendWithEveryModifiers : ByteParam
    {
        /// <summary>
        /// Protected, so every instance comes from a subclass that supplies the Byte index.
        /// </summary>
        protected CpxSendWithEveryModifiers(int index)
            : base(index)
        {
        }

        public bool IsPowerSupplyVoltage
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        public bool IsGsmStatus
        {
            get => GetBit(1);
            set => SetBit(1, value);
        }

        public bool IsGsmSignalLevelQuality
        {
            get => GetBit(2);
            set => SetBit(2, value);
        }

        public bool IsBatteryVoltage
        {
            get => GetBit(3);
            set => SetBit(3, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
