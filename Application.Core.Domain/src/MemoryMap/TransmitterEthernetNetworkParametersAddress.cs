/*
 * Binds TransmitterParamIndexes.EthernetNetworkParametersAddress to a Str16Param, so the address
 * is text of at most 16 characters in a 16-byte field.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetNetworkParametersAddress : Str16Param
    {
        public TransmitterEthernetNetworkParametersAddress()
            : base(TransmitterParamIndexes.EthernetNetworkParametersAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
