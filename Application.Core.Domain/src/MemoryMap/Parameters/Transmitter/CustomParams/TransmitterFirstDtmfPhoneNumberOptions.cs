/*
 * Applies the shared DTMF option bits to the first number by passing
 * TransmitterParamIndexes.FirstDtmfPhoneNumberOptions to the base.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    public class TransmitterFirstDtmfPhoneNumberOptions : TransmitterDtmfPhoneNumberOptions
    {
        public TransmitterFirstDtmfPhoneNumberOptions()
            : base(TransmitterParamIndexes.FirstDtmfPhoneNumberOptions)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
