/*
 * Byte parameter at the CommunicationParametersLock index, with storage and encoding from the
 * inherited ByteParam.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterCommunicationParametersLock : ByteParam
    {
        public TransmitterCommunicationParametersLock()
            : base(TransmitterParamIndexes.CommunicationParametersLock)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
