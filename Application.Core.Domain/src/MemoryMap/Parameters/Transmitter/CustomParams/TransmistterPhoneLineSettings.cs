/*
 * Exposes the transmitter phone line settings byte as three flags on bits 0 to 2, read and written
 * through the ByteParam bit helpers.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    public class TransmistterPhoneLineSettings : ByteParam
    {
        public TransmistterPhoneLineSettings()
            : base(TransmitterParamIndexes.PhoneLineSettings)
        {
        }

        /// <summary>
        /// Bit 0. Bits 0 and 1 both concern the external phone line but are separate bits.
        /// </summary>
        public bool IsUseExternalPhoneLine
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        /// <summary>
        /// Bit 1. As far as this class goes, it can be set together with bit 0.
        /// </summary>
        public bool IsDisconnectExternalPhoneLine
        {
            get => GetBit(1);
            set => SetBit(1, value);
        }

        /// <summary>
        /// Bit 2, the last named bit of the byte.
        /// </summary>
        public bool EnableNonVolatileEvents
        {
            get => GetBit(2);
            set => SetBit(2, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
