/*
 * Maps TransmitterParamIndexes.EthernetNetworkParametersDns1 to a Str16Param text value, cut to 16
 * characters and zero padded to 16 bytes.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetNetworkParametersDns1 : Str16Param
    {
        public TransmitterEthernetNetworkParametersDns1()
            : base(TransmitterParamIndexes.EthernetNetworkParametersDns1)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
