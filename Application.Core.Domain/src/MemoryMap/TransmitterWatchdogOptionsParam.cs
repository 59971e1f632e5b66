using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterWatchdogOptionsParam : WatchdogOptionsParam
    {
        public TransmitterWatchdogOptionsParam()
            : base(TransmitterParamIndexes.WatchdogOptionsParam)
        {
        }

        public override int ElementCount => TransmitterParamIndexes.WatchdogOptionsParamCount;

        /// <summary>
        /// Bits 8 to 19: the output is activated when this watchdog fires.
        /// </summary>
        public bool GetActivateOutput(ushort output)
        {
            return GetBit(8 + output);
        }

        public void SetActivateOutput(int output, bool isSet)
        {
            SetBit(8 + output, isSet);
        }

        /// <summary>
        /// Bits 20 to 31: the output is activated at once, without waiting for the timeout.
        /// </summary>
        public bool GetImmediatelyActivateOutput(ushort output)
        {
            return GetBit(20 + output);
        }

        public void SetImmediatelyActivateOutput(int output, bool isSet)
        {
            SetBit(20 + output, isSet);
        }
    }
} // namespace Application.Core.Domain.MemoryMap
