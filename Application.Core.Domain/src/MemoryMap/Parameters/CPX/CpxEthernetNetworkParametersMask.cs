/*
 * Wraps the Str16Param text parameter at CpxParamIndexes.EthernetNetworkParametersMask; a Config
 * that never stored it reads it as empty.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetNetworkParametersMask : Str16Param
    {
        public CpxEthernetNetworkParametersMask()
            : base(CpxParamIndexes.EthernetNetworkParametersMask)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
