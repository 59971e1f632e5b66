/*
 * Declares the SmsPriority transmitter parameter as a ByteParam by passing its index to the base
 * constructor; nothing else is added.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterSmsPriority : ByteParam
    {
        public TransmitterSmsPriority()
            : base(TransmitterParamIndexes.SmsPriority)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
