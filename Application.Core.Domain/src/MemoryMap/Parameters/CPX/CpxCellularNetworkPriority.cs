/*
 * Binds the single-byte parameter at CpxParamIndexes.CellularNetworkPriority to a typed wrapper; a
 * Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxCellularNetworkPriority : ByteParam
    {
        public CpxCellularNetworkPriority()
            : base(CpxParamIndexes.CellularNetworkPriority)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
