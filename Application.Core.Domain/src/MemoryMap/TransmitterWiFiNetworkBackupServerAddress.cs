/*
 * Binds the WiFiNetworkBackupServerAddress transmitter index to Str64Param; only a constructor is
 * defined, so all value handling is inherited from that base.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterWiFiNetworkBackupServerAddress : Str64Param
    {
        public TransmitterWiFiNetworkBackupServerAddress()
            : base(TransmitterParamIndexes.WiFiNetworkBackupServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
