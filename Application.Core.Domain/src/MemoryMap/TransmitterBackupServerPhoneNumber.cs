/*
 * Gives TransmitterParamIndexes.BackupServerPhoneNumber a Str32Param text value, which holds at
 * most 32 characters and is stored in 32 zero-padded UTF-8 bytes.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterBackupServerPhoneNumber : Str32Param
    {
        public TransmitterBackupServerPhoneNumber()
            : base(TransmitterParamIndexes.BackupServerPhoneNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
