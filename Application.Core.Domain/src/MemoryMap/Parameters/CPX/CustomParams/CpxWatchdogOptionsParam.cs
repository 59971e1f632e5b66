/*
 * Specializes the shared WatchdogOptionsParam for CPX by giving it the CPX options index and its
 * own element count.
 */
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
{
    public class CpxWatchdogOptionsParam : WatchdogOptionsParam
    {
        public CpxWatchdogOptionsParam()
            : base(CpxParamIndexes.WatchdogOptionsParam)
        {
        }

        /// <summary>
        /// One element per watchdog; CpxWatchdogSettingsParam selects an element by casting
        /// WatchdogType to int.
        /// </summary>
        public override int ElementCount => CpxParamIndexes.WatchdogOptionsParamCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
