/*
 * Binds TransmitterParamIndexes.EthernetBackupServerAddress to a Str64Param: at most 64
 * characters, written into 64 zero-padded UTF-8 bytes.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetBackupServerAddress : Str64Param
    {
        public TransmitterEthernetBackupServerAddress()
            : base(TransmitterParamIndexes.EthernetBackupServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
