using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSendWithEveryTestModifiers : ByteParam
    {
        public CpxSendWithEveryTestModifiers()
            : base(CpxParamIndexes.SendWithEveryTestModifiers)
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
