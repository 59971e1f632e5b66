/*
 * Declares the SmsModeAfterFailedConnectionAttempts transmitter parameter as a DwordParam; its
 * constructor only forwards that index to the base class.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterSmsModeAfterFailedConnectionAttempts : DwordParam
    {
        public TransmitterSmsModeAfterFailedConnectionAttempts()
            : base(TransmitterParamIndexes.SmsModeAfterFailedConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
