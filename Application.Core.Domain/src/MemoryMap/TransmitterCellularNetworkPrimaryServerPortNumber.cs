/*
 * Keeps the port at TransmitterParamIndexes.CellularNetworkPrimaryServerPortNumber as text, not a
 * number: a Str8Param of at most 8 characters in an 8-byte zero-padded field.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterCellularNetworkPrimaryServerPortNumber : Str8Param
    {
        public TransmitterCellularNetworkPrimaryServerPortNumber()
            : base(TransmitterParamIndexes.CellularNetworkPrimaryServerPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
