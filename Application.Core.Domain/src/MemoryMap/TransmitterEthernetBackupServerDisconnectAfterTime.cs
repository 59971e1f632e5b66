/*
 * Holds the value at TransmitterParamIndexes.EthernetBackupServerDisconnectAfterTime as one
 * unsigned 32-bit DwordParam, which is 0 until it is assigned or read.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetBackupServerDisconnectAfterTime : DwordParam
    {
        public TransmitterEthernetBackupServerDisconnectAfterTime()
            : base(TransmitterParamIndexes.EthernetBackupServerDisconnectAfterTime)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
