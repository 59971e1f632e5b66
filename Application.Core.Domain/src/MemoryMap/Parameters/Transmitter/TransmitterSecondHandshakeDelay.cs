/*
 * Binds the second handshake delay index to DwordParam storage and exposes a default of 100 for
 * callers; the constructor does not apply it.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSecondHandshakeDelay : DwordParam
    {
        public const uint DefaultValue = 100;

        public TransmitterSecondHandshakeDelay()
            : base(TransmitterParamIndexes.SecondHandshakeDelay)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
