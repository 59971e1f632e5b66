/*
 * Binds the SIM 2 card PIN index to Str8Param storage, adding nothing to the inherited value
 * handling.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSim2CardPin : Str8Param
    {
        public TransmitterSim2CardPin()
            : base(TransmitterParamIndexes.Sim2CardPin)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
