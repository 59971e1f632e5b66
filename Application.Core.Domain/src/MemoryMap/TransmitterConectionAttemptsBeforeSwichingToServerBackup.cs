/*
 * Binds TransmitterParamIndexes.ConectionAttemptsBeforeSwichingToServerBackup to a DwordParam, so
 * the count is one unsigned 32-bit value that stays 0 until it is assigned or read.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterConectionAttemptsBeforeSwichingToServerBackup : DwordParam
    {
        public TransmitterConectionAttemptsBeforeSwichingToServerBackup()
            : base(TransmitterParamIndexes.ConectionAttemptsBeforeSwichingToServerBackup)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
