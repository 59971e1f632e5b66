/*
 * Binds the SmsEncryptionKey transmitter index to Str64Param; the lone constructor supplies the
 * index, and the base handles the value.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterSmsEncryptionKey : Str64Param
    {
        public TransmitterSmsEncryptionKey()
            : base(TransmitterParamIndexes.SmsEncryptionKey)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
