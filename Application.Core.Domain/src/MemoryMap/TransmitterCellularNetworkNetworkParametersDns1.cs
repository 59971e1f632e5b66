/*
 * Maps TransmitterParamIndexes.CellularNetworkNetworkParametersDns1 to a 16-byte string; text
 * longer than 16 characters is cut on assignment, and multibyte text is cut further when encoded.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterCellularNetworkNetworkParametersDns1 : Str16Param
    {
        public TransmitterCellularNetworkNetworkParametersDns1()
            : base(TransmitterParamIndexes.CellularNetworkNetworkParametersDns1)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
