/*
 * Single Dword parameter at index 597, next to the backup-server interval at 596; its raw Value is
 * the whole setting.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxServerIntervalBetweenConnectionAttempts : DwordParam
    {
        public CpxServerIntervalBetweenConnectionAttempts()
            : base(CpxParamIndexes.ServerIntervalBetweenConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
