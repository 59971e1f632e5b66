/*
 * Binds the double-word parameter at CpxParamIndexes.EthernetBackupServerInterval to a typed
 * wrapper; a Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetBackupServerInterval : DwordParam
    {
        public CpxEthernetBackupServerInterval()
            : base(CpxParamIndexes.EthernetBackupServerInterval)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
