/*
 * Binds the CPX index for the Wi-Fi backup server's disconnect-after time to a DwordParam; no unit
 * is fixed in this class.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiBackupServerDisconnectAfterTime : DwordParam
    {
        public CpxWiFiBackupServerDisconnectAfterTime()
            : base(CpxParamIndexes.WiFiBackupServerDisconnectAfterTime)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
