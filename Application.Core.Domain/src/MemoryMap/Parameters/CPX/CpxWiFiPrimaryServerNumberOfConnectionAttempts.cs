/*
 * Binds the CPX Wi-Fi primary server connection attempt count index to a DwordParam; unlike the
 * backup server class, it publishes no default.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiPrimaryServerNumberOfConnectionAttempts : DwordParam
    {
        public CpxWiFiPrimaryServerNumberOfConnectionAttempts()
            : base(CpxParamIndexes.WiFiPrimaryServerNumberOfConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
