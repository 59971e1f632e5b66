/*
 * Declares the ServerIntervalBetweenConnectionAttempts transmitter parameter as a DwordParam; the
 * constructor only forwards that index to the base class.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterServerIntervalBetweenConnectionAttempts : DwordParam
    {
        public TransmitterServerIntervalBetweenConnectionAttempts()
            : base(TransmitterParamIndexes.ServerIntervalBetweenConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
