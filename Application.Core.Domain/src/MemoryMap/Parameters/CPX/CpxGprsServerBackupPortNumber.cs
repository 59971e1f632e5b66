/*
 * Wraps the parameter at CpxParamIndexes.GprsServerBackupPortNumber as a Str8Param, so the port is
 * held as text.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxGprsServerBackupPortNumber : Str8Param
    {
        public CpxGprsServerBackupPortNumber()
            : base(CpxParamIndexes.GprsServerBackupPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
