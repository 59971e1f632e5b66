using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    public class TransmitterFirstDtmfPhoneNumberOptions : ByteParam
    {
        public TransmitterFirstDtmfPhoneNumberOptions()
            : base(TransmitterParamIndexes.FirstDtmfPhoneNumberOptions)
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
