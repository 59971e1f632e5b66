/*
 * Binds the double-word parameter at CpxParamIndexes.ConectionAttemptsBeforeSwichingToServerBackup
 * to a typed wrapper; a Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxConectionAttemptsBeforeSwichingToServerBackup : DwordParam
    {
        public CpxConectionAttemptsBeforeSwichingToServerBackup()
            : base(CpxParamIndexes.ConectionAttemptsBeforeSwichingToServerBackup)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
