/*
 * Single Str64 parameter at index 14; the TCP encryption key uses the next index, 15.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsEncryptionKey : Str64Param
    {
        public CpxSmsEncryptionKey()
            : base(CpxParamIndexes.SmsEncryptionKey)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
