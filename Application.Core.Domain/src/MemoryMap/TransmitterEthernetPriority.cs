/*
 * Binds TransmitterParamIndexes.EthernetPriority to ByteParam, whose code alone decides how the
 * value is converted and stored.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetPriority : ByteParam
    {
        public TransmitterEthernetPriority()
            : base(TransmitterParamIndexes.EthernetPriority)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
