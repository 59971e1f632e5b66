/*
 * Binds the index for phone numbers that may activate wired outputs to DtaParamInPoolStrData
 * storage and inherits its data-pool handling unchanged.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterWiredOutputActivationPhoneNumbers : DtaParamInPoolStrData
    {
        public TransmitterWiredOutputActivationPhoneNumbers()
            : base(TransmitterParamIndexes.WiredOutputActivationPhoneNumbers)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
