/*
 * Wraps the Str16Param text parameter at CpxParamIndexes.EthernetNetworkParametersGate; a Config
 * that never stored it reads it as empty.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetNetworkParametersGate : Str16Param
    {
        public CpxEthernetNetworkParametersGate()
            : base(CpxParamIndexes.EthernetNetworkParametersGate)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
