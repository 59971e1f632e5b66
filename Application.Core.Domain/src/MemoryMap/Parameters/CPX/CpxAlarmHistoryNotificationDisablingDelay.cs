/*
 * Binds the double-word parameter at CpxParamIndexes.AlarmHistoryNotificationDisablingDelay to a
 * typed wrapper; a Config that never stored it reads it as zero.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxAlarmHistoryNotificationDisablingDelay : DwordParam
    {
        public CpxAlarmHistoryNotificationDisablingDelay()
            : base(CpxParamIndexes.AlarmHistoryNotificationDisablingDelay)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
