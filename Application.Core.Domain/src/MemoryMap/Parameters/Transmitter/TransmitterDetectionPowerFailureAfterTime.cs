/*
 * Dword parameter at the DetectionPowerFailureAfterTime index. The class only supplies that index
 * to the inherited DwordParam.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterDetectionPowerFailureAfterTime : DwordParam
    {
        public TransmitterDetectionPowerFailureAfterTime()
            : base(TransmitterParamIndexes.DetectionPowerFailureAfterTime)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
