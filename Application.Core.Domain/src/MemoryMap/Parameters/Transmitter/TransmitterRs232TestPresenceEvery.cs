/*
 * Binds the index for the RS-232 presence test interval to DwordParam storage and inherits all
 * value handling from that class.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterRs232TestPresenceEvery : DwordParam
    {
        public TransmitterRs232TestPresenceEvery()
            : base(TransmitterParamIndexes.Rs232TestPresenceEvery)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
