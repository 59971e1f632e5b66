/*
 * Binds the CPX Wi-Fi backup server port index to a Str8Param, so the port is held as a string
 * rather than an integer.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiBackupServerPortNumber : Str8Param
    {
        public CpxWiFiBackupServerPortNumber()
            : base(CpxParamIndexes.WiFiBackupServerPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
