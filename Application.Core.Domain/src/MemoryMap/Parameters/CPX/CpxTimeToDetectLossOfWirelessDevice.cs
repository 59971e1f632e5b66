/*
 * Binds the CPX index for the time to detect loss of a wireless device to a DwordParam, adding
 * nothing else.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxTimeToDetectLossOfWirelessDevice : DwordParam
    {
        public CpxTimeToDetectLossOfWirelessDevice()
            : base(CpxParamIndexes.TimeToDetectLossOfWirelessDevice)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
