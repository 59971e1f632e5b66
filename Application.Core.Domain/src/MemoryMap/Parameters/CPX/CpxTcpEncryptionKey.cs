/*
 * Binds the CPX TCP encryption key index to a Str64Param, so the key is kept as a string field.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxTcpEncryptionKey : Str64Param
    {
        public CpxTcpEncryptionKey()
            : base(CpxParamIndexes.TcpEncryptionKey)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
