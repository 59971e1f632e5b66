/*
 * Binds the output activation time index to DwordParam storage and inherits all value handling
 * from that class.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterTimeOfOutputActivation : DwordParam
    {
        public TransmitterTimeOfOutputActivation()
            : base(TransmitterParamIndexes.TimeOfOutputActivation)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
