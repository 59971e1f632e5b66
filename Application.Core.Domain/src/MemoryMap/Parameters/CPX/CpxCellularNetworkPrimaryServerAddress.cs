/*
 * Wraps the Str64Param text parameter at CpxParamIndexes.CellularNetworkPrimaryServerAddress, and
 * MemoryMapInfo.Lengths finds it through its parameterless constructor.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxCellularNetworkPrimaryServerAddress : Str64Param
    {
        public CpxCellularNetworkPrimaryServerAddress()
            : base(CpxParamIndexes.CellularNetworkPrimaryServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
