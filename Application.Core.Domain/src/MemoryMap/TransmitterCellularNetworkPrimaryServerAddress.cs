/*
 * Binds TransmitterParamIndexes.CellularNetworkPrimaryServerAddress to a Str64Param, so the
 * address is plain text of at most 64 characters, zero padded to 64 bytes.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterCellularNetworkPrimaryServerAddress : Str64Param
    {
        public TransmitterCellularNetworkPrimaryServerAddress()
            : base(TransmitterParamIndexes.CellularNetworkPrimaryServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
