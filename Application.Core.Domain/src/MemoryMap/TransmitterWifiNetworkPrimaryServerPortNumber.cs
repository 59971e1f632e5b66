/*
 * Binds the WifiNetworkPrimaryServerPortNumber transmitter index to Str8Param; only a constructor
 * is defined, so all value handling is inherited from that base.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterWifiNetworkPrimaryServerPortNumber : Str8Param
    {
        public TransmitterWifiNetworkPrimaryServerPortNumber()
            : base(TransmitterParamIndexes.WifiNetworkPrimaryServerPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
