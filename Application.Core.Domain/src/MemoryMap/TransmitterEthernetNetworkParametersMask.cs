/*
 * Binds TransmitterParamIndexes.EthernetNetworkParametersMask to a Str16Param: text of at most 16
 * characters, written into 16 zero-padded bytes.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetNetworkParametersMask : Str16Param
    {
        public TransmitterEthernetNetworkParametersMask()
            : base(TransmitterParamIndexes.EthernetNetworkParametersMask)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
