/*
 * Binds the index for reporting off-hook time longer than a limit to DwordParam storage, with no
 * behaviour of its own.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterReportOffHookTimeLongerThan : DwordParam
    {
        public TransmitterReportOffHookTimeLongerThan()
            : base(TransmitterParamIndexes.ReportOffHookTimeLongerThan)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
