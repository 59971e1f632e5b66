/*
 * Binds the index for sleeping when battery voltage drops below a limit to DwordParam storage,
 * with no behaviour added.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSleepWhenBatteryVoltageLessThan : DwordParam
    {
        public TransmitterSleepWhenBatteryVoltageLessThan()
            : base(TransmitterParamIndexes.SleepWhenBatteryVoltageLessThan)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
