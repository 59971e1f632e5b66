/*
 * Binds TransmitterParamIndexes.CellularNetworkPriority to ByteParam, so its value format and its
 * conversions come from that base class alone.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterCellularNetworkPriority : ByteParam
    {
        public TransmitterCellularNetworkPriority()
            : base(TransmitterParamIndexes.CellularNetworkPriority)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
