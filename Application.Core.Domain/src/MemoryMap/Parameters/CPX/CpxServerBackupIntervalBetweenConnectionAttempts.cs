/*
 * Single Dword parameter at index 596, the first single value after the 64 remote-controller
 * button words ending at 595.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxServerBackupIntervalBetweenConnectionAttempts : DwordParam
    {
        public CpxServerBackupIntervalBetweenConnectionAttempts()
            : base(CpxParamIndexes.ServerBackupIntervalBetweenConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
