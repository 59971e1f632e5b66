/*
 * Dword parameter at the FirstHandshakeDelay index that also publishes a DefaultValue constant of
 * 100. The constructor does not apply that value.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterFirstHandshakeDelay : DwordParam
    {
        public const uint DefaultValue = 100;

        public TransmitterFirstHandshakeDelay()
            : base(TransmitterParamIndexes.FirstHandshakeDelay)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
