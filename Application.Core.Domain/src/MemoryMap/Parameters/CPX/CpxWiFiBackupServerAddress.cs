/*
 * Binds the CPX Wi-Fi backup server address index to a Str64Param, which stores the address as
 * text.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiBackupServerAddress : Str64Param
    {
        public CpxWiFiBackupServerAddress()
            : base(CpxParamIndexes.WiFiBackupServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
