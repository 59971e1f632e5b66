/*
 * Declares the WiFiTestPeriod transmitter parameter as a DwordParam by passing its index to the
 * base constructor; it has no other members.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterWiFiTestPeriod : DwordParam
    {
        public TransmitterWiFiTestPeriod()
            : base(TransmitterParamIndexes.WiFiTestPeriod)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
