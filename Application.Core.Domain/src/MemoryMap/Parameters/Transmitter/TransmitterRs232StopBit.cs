/*
 * Binds the transmitter's RS-232 stop bit index to ByteParam storage, with no behaviour of its
 * own.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterRs232StopBit : ByteParam
    {
        public TransmitterRs232StopBit()
            : base(TransmitterParamIndexes.Rs232StopBit)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
