using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
{
    /// <summary>
    /// The watchdog selected by WatchdogType: timeout and options element (int)WatchdogType.
    /// </summary>
    public class CpxWatchdogSettingsParam : WatchdogSettingsParam<CpxWatchdogTimeoutParam, CpxWatchdogOptionsParam>
    {
        public CpxWatchdogSettingsParam(WatchdogType watchdogType)
            : this(watchdogType, CreateElement<CpxWatchdogOptionsParam>(watchdogType))
        {
        }

        /// <summary>
        /// Keeps the flags of <paramref name="options"/> that the settings do not change.
        /// </summary>
        public CpxWatchdogSettingsParam(WatchdogType watchdogType, WatchdogOptionsParam options)
            : base(watchdogType, CreateElement<CpxWatchdogTimeoutParam>(watchdogType), (CpxWatchdogOptionsParam)options)
        {
        }

        /// <summary>
        /// 30 minutes in 10 ms units.
        /// </summary>
        public override uint DefaultTimeout => 180000;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
