/*
 * Binds the CPX Wi-Fi network Mask index to a Str16Param, stored as text like the other Wi-Fi
 * network parameters.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiNetworkParametersMask : Str16Param
    {
        public CpxWiFiNetworkParametersMask()
            : base(CpxParamIndexes.WiFiNetworkParametersMask)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
