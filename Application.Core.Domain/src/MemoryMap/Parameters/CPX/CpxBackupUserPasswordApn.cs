/*
 * Wraps the Str64Param text parameter at CpxParamIndexes.BackupUserPasswordApn; a Config that
 * never stored it reads it as empty.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxBackupUserPasswordApn : Str64Param
    {
        public CpxBackupUserPasswordApn()
            : base(CpxParamIndexes.BackupUserPasswordApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
