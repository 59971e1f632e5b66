/*
 * Binds TransmitterParamIndexes.EthernetPrimaryServerNumberOfConnectionAttempts to DwordParam;
 * unlike the backup-server attempts class, it declares no Default constant, so it simply starts at
 * 0.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetPrimaryServerNumberOfConnectionAttempts : DwordParam
    {
        public TransmitterEthernetPrimaryServerNumberOfConnectionAttempts()
            : base(TransmitterParamIndexes.EthernetPrimaryServerNumberOfConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
