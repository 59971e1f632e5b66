/*
 * Binds TransmitterParamIndexes.DisconnectBackupServerAfterTime to a 32-bit DwordParam; assignment
 * goes through Convert.ToUInt32, so a negative time throws instead of wrapping.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterDisconnectBackupServerAfterTime : DwordParam
    {
        public TransmitterDisconnectBackupServerAfterTime()
            : base(TransmitterParamIndexes.DisconnectBackupServerAfterTime)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
