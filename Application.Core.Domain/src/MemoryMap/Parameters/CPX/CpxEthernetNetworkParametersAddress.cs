/*
 * Wraps the Str16Param text parameter at CpxParamIndexes.EthernetNetworkParametersAddress; a
 * Config that never stored it reads it as empty.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetNetworkParametersAddress : Str16Param
    {
        public CpxEthernetNetworkParametersAddress()
            : base(CpxParamIndexes.EthernetNetworkParametersAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
