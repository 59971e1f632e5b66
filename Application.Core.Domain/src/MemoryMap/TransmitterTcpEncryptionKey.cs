/*
 * Binds the TcpEncryptionKey transmitter index to Str64Param; the lone constructor supplies the
 * index, and the base handles the value.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterTcpEncryptionKey : Str64Param
    {
        public TransmitterTcpEncryptionKey()
            : base(TransmitterParamIndexes.TcpEncryptionKey)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
