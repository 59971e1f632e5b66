/*
 * Wraps the Str64Param text parameter at CpxParamIndexes.BackupUseIdApn, and MemoryMapInfo.Lengths
 * reports its maximum text length.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxBackupUseIdApn : Str64Param
    {
        public CpxBackupUseIdApn()
            : base(CpxParamIndexes.BackupUseIdApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
