/*
 * Binds the CPX Wi-Fi primary server address index to a Str64Param, the same layout the backup
 * server address uses.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiPrimaryServerAddress : Str64Param
    {
        public CpxWiFiPrimaryServerAddress()
            : base(CpxParamIndexes.WiFiPrimaryServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
