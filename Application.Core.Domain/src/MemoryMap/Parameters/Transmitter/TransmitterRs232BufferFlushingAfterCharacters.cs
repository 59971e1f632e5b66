/*
 * Binds the index for RS-232 buffer flushing after a number of characters to DwordParam storage,
 * adding nothing to it.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterRs232BufferFlushingAfterCharacters : DwordParam
    {
        public TransmitterRs232BufferFlushingAfterCharacters()
            : base(TransmitterParamIndexes.Rs232BufferFlushingAfterCharacters)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
