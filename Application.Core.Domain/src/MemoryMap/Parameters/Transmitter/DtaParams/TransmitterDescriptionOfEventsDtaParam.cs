/*
 * Binds the transmitter description of events index to a pooled DTA string parameter;
 * DtaParamInPoolStrData supplies all data handling.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    public class TransmitterDescriptionOfEventsDtaParam : DtaParamInPoolStrData
    {
        public TransmitterDescriptionOfEventsDtaParam()
            : base(TransmitterParamIndexes.DescriptionOfEventsDtaParam)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
