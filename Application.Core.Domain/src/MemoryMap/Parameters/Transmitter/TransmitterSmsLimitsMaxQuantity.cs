/*
 * Binds the SMS limits maximum quantity index to DwordParam storage and exposes a default of 50,
 * which the constructor does not apply.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSmsLimitsMaxQuantity : DwordParam
    {
        public const uint Default = 50;

        public TransmitterSmsLimitsMaxQuantity()
            : base(TransmitterParamIndexes.SmsLimitsMaxQuantity)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
