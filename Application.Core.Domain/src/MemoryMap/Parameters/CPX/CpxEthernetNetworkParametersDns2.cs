/*
 * Wraps the Str16Param text parameter at CpxParamIndexes.EthernetNetworkParametersDns2; a Config
 * that never stored it reads it as empty.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetNetworkParametersDns2 : Str16Param
    {
        public CpxEthernetNetworkParametersDns2()
            : base(CpxParamIndexes.EthernetNetworkParametersDns2)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
