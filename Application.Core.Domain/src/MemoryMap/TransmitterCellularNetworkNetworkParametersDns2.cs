/*
 * Uses the same 16-byte string form as the Dns1 class but is bound to
 * TransmitterParamIndexes.CellularNetworkNetworkParametersDns2, so it reads and writes under its
 * own index.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterCellularNetworkNetworkParametersDns2 : Str16Param
    {
        public TransmitterCellularNetworkNetworkParametersDns2()
            : base(TransmitterParamIndexes.CellularNetworkNetworkParametersDns2)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
