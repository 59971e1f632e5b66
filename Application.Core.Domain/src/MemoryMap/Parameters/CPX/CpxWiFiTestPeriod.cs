/*
 * Binds the CPX Wi-Fi test period index to a DwordParam, adding nothing beyond the index.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiTestPeriod : DwordParam
    {
        public CpxWiFiTestPeriod()
            : base(CpxParamIndexes.WiFiTestPeriod)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
