/*
 * Applies the shared DTMF option bits to the second number by passing
 * TransmitterParamIndexes.SecondDtmfPhoneNumberOptions to the base.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    public class TransmitterSecondDtmfPhoneNumberOptions : TransmitterDtmfPhoneNumberOptions
    {
        public TransmitterSecondDtmfPhoneNumberOptions()
            : base(TransmitterParamIndexes.SecondDtmfPhoneNumberOptions)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
