/*
 * Ties TransmitterParamIndexes.BackupUseIdApn to a 64-byte string field; the copy that ToStored
 * returns is a plain Str64Param, not this class.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterBackupUseIdApn : Str64Param
    {
        public TransmitterBackupUseIdApn()
            : base(TransmitterParamIndexes.BackupUseIdApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
