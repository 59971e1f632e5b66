/*
 * Binds TransmitterParamIndexes.EthernetPrimaryServerAddress to a Str64Param, so the address keeps
 * at most 64 characters in a 64-byte field.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetPrimaryServerAddress : Str64Param
    {
        public TransmitterEthernetPrimaryServerAddress()
            : base(TransmitterParamIndexes.EthernetPrimaryServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
