/*
 * Ties the EventPhoneNumbers Dta index to the string-pool storage inherited from
 * DtaParamInPoolStrData, with nothing added on top.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    public class TransmitterEventPhoneNumbers : DtaParamInPoolStrData
    {
        public TransmitterEventPhoneNumbers()
            : base(TransmitterParamIndexes.EventPhoneNumbers)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
