/*
 * Binds the double-word parameter at CpxParamIndexes.EthernetBackupServerDisconnectAfterTime to a
 * typed wrapper; a Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetBackupServerDisconnectAfterTime : DwordParam
    {
        public CpxEthernetBackupServerDisconnectAfterTime()
            : base(CpxParamIndexes.EthernetBackupServerDisconnectAfterTime)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
