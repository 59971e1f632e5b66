/*
 * Wraps the Str16Param text parameter at CpxParamIndexes.EthernetNetworkParametersDns1; a Config
 * that never stored it reads it as empty.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetNetworkParametersDns1 : Str16Param
    {
        public CpxEthernetNetworkParametersDns1()
            : base(CpxParamIndexes.EthernetNetworkParametersDns1)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
