/*
 * Holds the text at TransmitterParamIndexes.BackupUserPasswordApn as a Str64Param, so longer input
 * is cut to 64 characters when it is assigned.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterBackupUserPasswordApn : Str64Param
    {
        public TransmitterBackupUserPasswordApn()
            : base(TransmitterParamIndexes.BackupUserPasswordApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
