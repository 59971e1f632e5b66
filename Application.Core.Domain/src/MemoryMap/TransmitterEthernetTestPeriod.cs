/*
 * Binds TransmitterParamIndexes.EthernetTestPeriod to a DwordParam, so the period is one unsigned
 * 32-bit value that starts at 0.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetTestPeriod : DwordParam
    {
        public TransmitterEthernetTestPeriod()
            : base(TransmitterParamIndexes.EthernetTestPeriod)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
