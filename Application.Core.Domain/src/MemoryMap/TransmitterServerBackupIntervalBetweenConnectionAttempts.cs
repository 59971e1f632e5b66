/*
 * Declares the ServerBackupIntervalBetweenConnectionAttempts transmitter parameter as a
 * DwordParam; the constructor only forwards that index to the base class, and there are no other
 * members.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterServerBackupIntervalBetweenConnectionAttempts : DwordParam
    {
        public TransmitterServerBackupIntervalBetweenConnectionAttempts()
            : base(TransmitterParamIndexes.ServerBackupIntervalBetweenConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
