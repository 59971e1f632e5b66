using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
{
    /// <summary>
    /// The watchdog selected by WatchdogType: timeout and options element (int)WatchdogType.
    /// </summary>
    public class CpxWatchdogSettingsParam : WatchdogSettingsParam<CpxWatchdogTimeoutParam, CpxWatchdogOptionsParam>
    {
        public CpxWatchdogSettingsParam(WatchdogType watchdogType)
            : this(watchdogType, CreateOptions(watchdogType))
        {
        }

        /// <summary>
        /// Keeps the flags of <paramref name="options"/> that the settings do not change.
        /// </summary>
        public CpxWatchdogSettingsParam(WatchdogType watchdogType, WatchdogOptionsParam options)
            : base(watchdogType, CreateTimeout(watchdogType), (CpxWatchdogOptionsParam)options)
        {
        }

        /// <summary>
        /// 30 minutes in 10 ms units.
        /// </summary>
        public override uint DefaultTimeout => 180000;

        private static CpxWatchdogTimeoutParam CreateTimeout(WatchdogType watchdogType)
        {
            var timeout = new CpxWatchdogTimeoutParam();
            timeout.SelectElement((int)watchdogType);
            return timeout;
        }

        private static CpxWatchdogOptionsParam CreateOptions(WatchdogType watchdogType)
        {
            var options = new CpxWatchdogOptionsParam();
            options.SelectElement((int)watchdogType);
            return options;
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
