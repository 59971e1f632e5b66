/*
 * Binds the index for sleeping on low DC voltage to DwordParam storage and inherits all value
 * handling from that class.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSleepWhenLowDcVoltage : DwordParam
    {
        public TransmitterSleepWhenLowDcVoltage()
            : base(TransmitterParamIndexes.SleepWhenLowDcVoltage)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
