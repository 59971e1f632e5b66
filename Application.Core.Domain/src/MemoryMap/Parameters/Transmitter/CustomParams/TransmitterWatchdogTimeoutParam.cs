/*
 * Gives each transmitter watchdog a DwordParam timeout, indexed and counted by
 * TransmitterParamIndexes.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    public class TransmitterWatchdogTimeoutParam : DwordParam
    {
        public TransmitterWatchdogTimeoutParam()
            : base(TransmitterParamIndexes.WatchdogTimeoutParam)
        {
        }

        /// <summary>
        /// One element per watchdog; TransmitterWatchdogSettingsParam selects an element by casting
        /// WatchdogType to int.
        /// </summary>
        public override int ElementCount => TransmitterParamIndexes.WatchdogTimeoutParamCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
