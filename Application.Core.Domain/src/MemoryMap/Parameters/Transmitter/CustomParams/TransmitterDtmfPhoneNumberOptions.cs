/*
 * Gives both DTMF phone number option bytes one shared layout: bit 0 for CRC checking, bit 1 for
 * SMS sending, and bit 2 for transmitting when the external line is available. Subclasses only
 * supply the index.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    /// <summary>
    /// The options of a DTMF phone number.
    /// </summary>
    public abstract class TransmitterDtmfPhoneNumberOptions : ByteParam
    {
        /// <summary>
        /// Protected, so only subclasses such as the first and second DTMF option classes choose
        /// which index carries this layout.
        /// </summary>
        protected TransmitterDtmfPhoneNumberOptions(int index)
            : base(index)
        {
        }

        public bool IsCrcChecking
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        public bool IsAllowSmsSending
        {
            get => GetBit(1);
            set => SetBit(1, value);
        }

        public bool IsTransmitDataWhenExternalPhoneLineIsAvaliable
        {
            get => GetBit(2);
            set => SetBit(2, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
