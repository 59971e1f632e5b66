/*
 * Binds the CPX Wi-Fi network Dns1 index to a Str16Param, which stores the value as text.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiNetworkParametersDns1 : Str16Param
    {
        public CpxWiFiNetworkParametersDns1()
            : base(CpxParamIndexes.WiFiNetworkParametersDns1)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
