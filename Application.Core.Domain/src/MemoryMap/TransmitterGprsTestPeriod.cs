/*
 * Declares the GprsTestPeriod transmitter parameter as a DwordParam by passing its index to the
 * base constructor; it has no other members.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterGprsTestPeriod : DwordParam
    {
        public TransmitterGprsTestPeriod()
            : base(TransmitterParamIndexes.GprsTestPeriod)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
