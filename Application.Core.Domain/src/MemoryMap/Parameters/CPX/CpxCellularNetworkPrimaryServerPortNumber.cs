/*
 * Wraps the parameter at CpxParamIndexes.CellularNetworkPrimaryServerPortNumber as a Str8Param, so
 * the port is held as text, not as a number.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxCellularNetworkPrimaryServerPortNumber : Str8Param
    {
        public CpxCellularNetworkPrimaryServerPortNumber()
            : base(CpxParamIndexes.CellularNetworkPrimaryServerPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
