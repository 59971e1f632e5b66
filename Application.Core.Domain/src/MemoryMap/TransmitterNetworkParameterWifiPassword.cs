/*
 * Binds the NetworkParameterWifiPassword transmitter index to Str64Param; only a constructor is
 * defined, so all value handling is inherited from that base.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterNetworkParameterWifiPassword : Str64Param
    {
        public TransmitterNetworkParameterWifiPassword()
            : base(TransmitterParamIndexes.NetworkParameterWifiPassword)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
