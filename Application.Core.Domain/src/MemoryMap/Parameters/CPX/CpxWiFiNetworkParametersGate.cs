/*
 * Binds the CPX Wi-Fi network Gate index to a Str16Param, stored as text like the other Wi-Fi
 * network parameters.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiNetworkParametersGate : Str16Param
    {
        public CpxWiFiNetworkParametersGate()
            : base(CpxParamIndexes.WiFiNetworkParametersGate)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
