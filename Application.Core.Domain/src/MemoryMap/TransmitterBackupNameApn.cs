/*
 * Binds Str64Param to TransmitterParamIndexes.BackupNameApn, so the text is cut to 64 characters
 * and written as a 64-byte field.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterBackupNameApn : Str64Param
    {
        public TransmitterBackupNameApn()
            : base(TransmitterParamIndexes.BackupNameApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
