/*
 * Byte parameter at the DefaultsRestoralLock index, with storage and encoding inherited from
 * ByteParam.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterDefaultsRestoralLock : ByteParam
    {
        public TransmitterDefaultsRestoralLock()
            : base(TransmitterParamIndexes.DefaultsRestoralLock)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
