/*
 * Declares the WifiNetworkPriority transmitter parameter as a ByteParam by passing its index to
 * the base constructor; nothing else is added.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterWifiNetworkPriority : ByteParam
    {
        public TransmitterWifiNetworkPriority()
            : base(TransmitterParamIndexes.WifiNetworkPriority)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
