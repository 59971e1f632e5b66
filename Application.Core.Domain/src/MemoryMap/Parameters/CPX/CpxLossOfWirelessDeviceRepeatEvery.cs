/*
 * Single Dword parameter at index 403, between the input-sensitivity block ending at 402 and the
 * output durations at 404, with a public Default.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxLossOfWirelessDeviceRepeatEvery : DwordParam
    {
        public const uint Default = 8640000;

        public CpxLossOfWirelessDeviceRepeatEvery()
            : base(CpxParamIndexes.LossOfWirelessDeviceRepeatEvery)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
