/*
 * Binds the transmitter's PIN 1 code index to Str8Param storage; all value handling comes from
 * that base class.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterPin1Code : Str8Param
    {
        public TransmitterPin1Code()
            : base(TransmitterParamIndexes.Pin1Code)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
