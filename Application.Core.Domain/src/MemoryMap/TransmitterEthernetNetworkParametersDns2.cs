/*
 * Has the same 16-byte string form as the Dns1 class but is bound to
 * TransmitterParamIndexes.EthernetNetworkParametersDns2.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetNetworkParametersDns2 : Str16Param
    {
        public TransmitterEthernetNetworkParametersDns2()
            : base(TransmitterParamIndexes.EthernetNetworkParametersDns2)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
