/*
 * Binds the SMS limits counter reset index to DwordParam storage and exposes a default of 8640000;
 * the constructor does not apply it.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSmsLimitsCounterReset : DwordParam
    {
        public const uint Default = 8640000;

        public TransmitterSmsLimitsCounterReset()
            : base(TransmitterParamIndexes.SmsLimitsCounterReset)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
