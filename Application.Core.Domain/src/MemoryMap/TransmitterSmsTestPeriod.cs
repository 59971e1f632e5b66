/*
 * Declares the SmsTestPeriod transmitter parameter as a DwordParam by passing its index to the
 * base constructor; it has no other members.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterSmsTestPeriod : DwordParam
    {
        public TransmitterSmsTestPeriod()
            : base(TransmitterParamIndexes.SmsTestPeriod)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
