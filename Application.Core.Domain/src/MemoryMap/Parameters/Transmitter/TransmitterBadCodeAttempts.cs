/*
 * Byte parameter at the BadCodeAttempts index, with reading and writing left to the inherited
 * ByteParam.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterBadCodeAttempts : ByteParam
    {
        public TransmitterBadCodeAttempts()
            : base(TransmitterParamIndexes.BadCodeAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
