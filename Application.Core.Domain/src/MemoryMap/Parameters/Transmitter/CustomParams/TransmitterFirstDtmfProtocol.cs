/*
 * Stores the protocol of the first DTMF number as a byte and exposes it as the ProtocolType enum.
 */
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    public class TransmitterFirstDtmfProtocol : ByteParam
    {
        public TransmitterFirstDtmfProtocol()
            : base(TransmitterParamIndexes.FirstDtmfProtocol)
        {
        }

        /// <summary>
        /// The casts do no checking: a stored byte with no matching ProtocolType member still reads
        /// back as that number.
        /// </summary>
        public ProtocolType Protocol
        {
            get => (ProtocolType)Value;
            set => Value = (byte)value;
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
