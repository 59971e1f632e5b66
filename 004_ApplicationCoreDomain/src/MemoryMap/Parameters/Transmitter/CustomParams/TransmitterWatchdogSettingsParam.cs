using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    /// <summary>
    /// The watchdog selected by WatchdogType: timeout and options element (int)WatchdogType.
    /// </summary>
    public class TransmitterWatchdogSettingsParam : WatchdogSettingsParam<TransmitterWatchdogTimeoutParam, TransmitterWatchdogOptionsParam>
    {
        public TransmitterWatchdogSettingsParam(WatchdogType watchdogType)
            : this(watchdogType, CreateOptions(watchdogType))
        {
        }

        /// <summary>
        /// Keeps the flags of <paramref name="options"/> that the settings do not change.
        /// </summary>
        public TransmitterWatchdogSettingsParam(WatchdogType watchdogType, WatchdogOptionsParam options)
            : base(watchdogType, CreateTimeout(watchdogType), (TransmitterWatchdogOptionsParam)options)
        {
        }

        /// <summary>
        /// 30 minutes in 10 ms units.
        /// </summary>
        public override uint DefaultTimeout => 180000;

        private static TransmitterWatchdogTimeoutParam CreateTimeout(WatchdogType watchdogType)
        {
            var timeout = new TransmitterWatchdogTimeoutParam();
            timeout.SelectElement((int)watchdogType);
            return timeout;
        }

        private static TransmitterWatchdogOptionsParam CreateOptions(WatchdogType watchdogType)
        {
            var options = new TransmitterWatchdogOptionsParam();
            options.SelectElement((int)watchdogType);
            return options;
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
