/*
 * Binds the NetworkParameterWifiName transmitter index to Str32Param; only a constructor is
 * defined, so all value handling is inherited from that base.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterNetworkParameterWifiName : Str32Param
    {
        public TransmitterNetworkParameterWifiName()
            : base(TransmitterParamIndexes.NetworkParameterWifiName)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
