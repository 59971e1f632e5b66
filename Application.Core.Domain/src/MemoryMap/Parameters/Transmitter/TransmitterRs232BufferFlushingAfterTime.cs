/*
 * Binds the index for RS-232 buffer flushing after a time to DwordParam storage and inherits all
 * value handling unchanged.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterRs232BufferFlushingAfterTime : DwordParam
    {
        public TransmitterRs232BufferFlushingAfterTime()
            : base(TransmitterParamIndexes.Rs232BufferFlushingAfterTime)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
