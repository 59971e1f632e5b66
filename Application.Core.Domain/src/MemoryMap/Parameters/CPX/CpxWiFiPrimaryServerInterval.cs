/*
 * Binds the CPX Wi-Fi primary server interval index to a DwordParam, with all storage inherited
 * from the base.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiPrimaryServerInterval : DwordParam
    {
        public CpxWiFiPrimaryServerInterval()
            : base(CpxParamIndexes.WiFiPrimaryServerInterval)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
