/*
 * Gives each CPX watchdog a DwordParam timeout, indexed and counted by CpxParamIndexes.
 */
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
{
    public class CpxWatchdogTimeoutParam : DwordParam
    {
        public CpxWatchdogTimeoutParam()
            : base(CpxParamIndexes.WatchdogTimeoutParam)
        {
        }

        /// <summary>
        /// Has its own count, separate from CpxWatchdogOptionsParam, even though
        /// CpxWatchdogSettingsParam pairs the two for each WatchdogType.
        /// </summary>
        public override int ElementCount => CpxParamIndexes.WatchdogTimeoutParamCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
