/*
 * Keeps the port at TransmitterParamIndexes.EthernetPrimaryServerPortNumber as Str8Param text
 * rather than a number, cut to 8 characters and padded to 8 bytes.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetPrimaryServerPortNumber : Str8Param
    {
        public TransmitterEthernetPrimaryServerPortNumber()
            : base(TransmitterParamIndexes.EthernetPrimaryServerPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
