/*
 * Binds the index for RS-232 buffer flushing on a received ASCII character to ByteParam storage,
 * so its value is a single byte.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterRs232BufferFlushingAfterReceivingAsciiCharacter : ByteParam
    {
        public TransmitterRs232BufferFlushingAfterReceivingAsciiCharacter()
            : base(TransmitterParamIndexes.Rs232BufferFlushingAfterReceivingAsciiCharacter)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
