/*
 * Ties the EventMessages Dta index to the string-pool storage inherited from
 * DtaParamInPoolStrData. The class adds no fields or encoding of its own.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    public class TransmitterEventMessages : DtaParamInPoolStrData
    {
        public TransmitterEventMessages()
            : base(TransmitterParamIndexes.EventMessages)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
