/*
 * Binds the SMS forward numbers index to DtaParamInPoolStrData storage and inherits that class's
 * data-pool handling without change.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSmsForwardNumbers : DtaParamInPoolStrData
    {
        public TransmitterSmsForwardNumbers()
            : base(TransmitterParamIndexes.SmsForwardNumbers)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
