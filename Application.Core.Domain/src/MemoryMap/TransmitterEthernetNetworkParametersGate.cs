/*
 * Holds the text at TransmitterParamIndexes.EthernetNetworkParametersGate as a Str16Param, so
 * longer input is cut to 16 characters.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetNetworkParametersGate : Str16Param
    {
        public TransmitterEthernetNetworkParametersGate()
            : base(TransmitterParamIndexes.EthernetNetworkParametersGate)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
