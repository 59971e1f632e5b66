/*
 * Exposes the transmitter smart connect configuration byte, with bit 0 as the IsEnabled flag.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    public class TransmitterSmartConnectConfiguration : ByteParam
    {
        public TransmitterSmartConnectConfiguration()
            : base(TransmitterParamIndexes.SmartConnectConfiguration)
        {
        }

        /// <summary>
        /// Only bit 0 is mapped, through GetBit and SetBit; the other bits stay reachable only
        /// through the base value.
        /// </summary>
        public bool IsEnabled
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
