/*
 * Binds the index for reporting on intervals between dialled digits to DwordParam storage; value
 * handling is inherited unchanged from that class.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterReportWhenIntervalsBetweenDialledDigits : DwordParam
    {
        public TransmitterReportWhenIntervalsBetweenDialledDigits()
            : base(TransmitterParamIndexes.ReportWhenIntervalsBetweenDialledDigits)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
