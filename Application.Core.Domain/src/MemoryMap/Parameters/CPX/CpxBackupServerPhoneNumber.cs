/*
 * Wraps the Str32Param text parameter at CpxParamIndexes.BackupServerPhoneNumber; a Config that
 * never stored it reads it as empty.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxBackupServerPhoneNumber : Str32Param
    {
        public CpxBackupServerPhoneNumber()
            : base(CpxParamIndexes.BackupServerPhoneNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
