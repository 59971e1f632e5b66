/*
 * Binds TransmitterParamIndexes.EthernetBackupServerInterval to DwordParam, so the interval is one
 * unsigned 32-bit number, read and written as four bytes.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetBackupServerInterval : DwordParam
    {
        public TransmitterEthernetBackupServerInterval()
            : base(TransmitterParamIndexes.EthernetBackupServerInterval)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
