/*
 * Binds the CPX Wi-Fi backup server interval index to a DwordParam, with all storage inherited
 * from the base.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiBackupServerInterval : DwordParam
    {
        public CpxWiFiBackupServerInterval()
            : base(CpxParamIndexes.WiFiBackupServerInterval)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
