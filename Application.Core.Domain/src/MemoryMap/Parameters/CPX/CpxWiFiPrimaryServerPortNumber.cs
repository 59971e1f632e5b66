/*
 * Binds the CPX Wi-Fi primary server port index to a Str8Param, so the port is held as a string
 * like the backup port.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiPrimaryServerPortNumber : Str8Param
    {
        public CpxWiFiPrimaryServerPortNumber()
            : base(CpxParamIndexes.WiFiPrimaryServerPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
