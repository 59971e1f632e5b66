/*
 * Wraps the Str64Param text parameter at CpxParamIndexes.GprsServerBackupAddress; a Config that
 * never stored it reads it as empty.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxGprsServerBackupAddress : Str64Param
    {
        public CpxGprsServerBackupAddress()
            : base(CpxParamIndexes.GprsServerBackupAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
