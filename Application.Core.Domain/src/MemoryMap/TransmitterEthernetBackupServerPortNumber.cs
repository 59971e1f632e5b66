/*
 * Stores the port at TransmitterParamIndexes.EthernetBackupServerPortNumber as Str8Param text, cut
 * to 8 characters and padded with zeros to 8 bytes.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetBackupServerPortNumber : Str8Param
    {
        public TransmitterEthernetBackupServerPortNumber()
            : base(TransmitterParamIndexes.EthernetBackupServerPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
