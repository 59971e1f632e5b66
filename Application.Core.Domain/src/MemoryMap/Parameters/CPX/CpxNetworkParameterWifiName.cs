/*
 * Single Str32 parameter at index 145, the first slot after the 128 input names (17 + 128).
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxNetworkParameterWifiName : Str32Param
    {
        public CpxNetworkParameterWifiName()
            : base(CpxParamIndexes.NetworkParameterWifiName)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
