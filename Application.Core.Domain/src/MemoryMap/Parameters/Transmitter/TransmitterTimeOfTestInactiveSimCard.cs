/*
 * Binds the inactive SIM card test time index to DwordParam storage and exposes a default of
 * 8640000 that the constructor does not apply.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterTimeOfTestInactiveSimCard : DwordParam
    {
        public const uint Default = 8640000;

        public TransmitterTimeOfTestInactiveSimCard()
            : base(TransmitterParamIndexes.TimeOfTestInactiveSimCard)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
