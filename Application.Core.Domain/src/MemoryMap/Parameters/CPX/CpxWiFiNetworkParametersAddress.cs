/*
 * Binds the CPX Wi-Fi network address index to a Str16Param, which keeps the address as text
 * rather than as raw bytes.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiNetworkParametersAddress : Str16Param
    {
        public CpxWiFiNetworkParametersAddress()
            : base(CpxParamIndexes.WiFiNetworkParametersAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
