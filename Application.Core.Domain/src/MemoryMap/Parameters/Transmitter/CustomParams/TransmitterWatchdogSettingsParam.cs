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
            : this(watchdogType, CreateElement<TransmitterWatchdogOptionsParam>(watchdogType))
        {
        }

        /// <summary>
        /// Keeps the flags of <paramref name="options"/> that the settings do not change.
        /// </summary>
        public TransmitterWatchdogSettingsParam(WatchdogType watchdogType, WatchdogOptionsParam options)
            : base(watchdogType, CreateElement<TransmitterWatchdogTimeoutParam>(watchdogType), (TransmitterWatchdogOptionsParam)options)
        {
        }

        /// <summary>
        /// 30 minutes in 10 ms units.
        /// </summary>
        public override uint DefaultTimeout => 180000;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
