/*
 * Single Str64 parameter at index 8; unlike the array parameters it does not override
 * ElementCount.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxNetworkParameterWifiPassword : Str64Param
    {
        public CpxNetworkParameterWifiPassword()
            : base(CpxParamIndexes.NetworkParameterWifiPassword)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
