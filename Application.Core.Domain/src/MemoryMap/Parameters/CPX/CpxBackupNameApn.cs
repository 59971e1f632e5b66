/*
 * Wraps the Str64Param text parameter at CpxParamIndexes.BackupNameApn, and MemoryMapInfo.Lengths
 * finds it through its parameterless constructor.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxBackupNameApn : Str64Param
    {
        public CpxBackupNameApn()
            : base(CpxParamIndexes.BackupNameApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
