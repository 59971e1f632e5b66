/*
 * Single Str16 parameter at index 5; the second cellular DNS entry takes the next index, 6.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxPrimaryCellularNetworkDns1 : Str16Param
    {
        public CpxPrimaryCellularNetworkDns1()
            : base(CpxParamIndexes.PrimaryCellularNetworkDns1)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
