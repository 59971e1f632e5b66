/*
 * Single Str16 parameter at index 6, the second of the two cellular DNS entries after index 5.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPrimaryCellularNetworkDns2 : Str16Param
    {
        public CpxPrimaryCellularNetworkDns2()
            : base(CpxParamIndexes.PrimaryCellularNetworkDns2)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
