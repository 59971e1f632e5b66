/*
 * Binds the double-word parameter at CpxParamIndexes.DisconnectBackupServerAfterTime to a typed
 * wrapper; a Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxDisconnectBackupServerAfterTime : DwordParam
    {
        public CpxDisconnectBackupServerAfterTime()
            : base(CpxParamIndexes.DisconnectBackupServerAfterTime)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
