/*
 * Binds the CPX Wi-Fi network Dns2 index to a Str16Param, which stores the value as text.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiNetworkParametersDns2 : Str16Param
    {
        public CpxWiFiNetworkParametersDns2()
            : base(CpxParamIndexes.WiFiNetworkParametersDns2)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
