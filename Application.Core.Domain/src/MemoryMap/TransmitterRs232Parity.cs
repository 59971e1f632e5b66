/*
 * Exposes the Rs232Parity transmitter byte parameter as a ParityType, casting to and from the
 * inherited Value.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterRs232Parity : ByteParam
    {
        public TransmitterRs232Parity()
            : base(TransmitterParamIndexes.Rs232Parity)
        {
        }

        public enum ParityType
        {
            None = 0,
            Odd = 1,
            Even = 2,
        }

        /// <summary>
        /// Neither cast validates, so a stored 3 reads back as an unnamed ParityType value.
        /// </summary>
        public ParityType Parity
        {
            get => (ParityType)Value;
            set => Value = (byte)value;
        }
    }
} // namespace Application.Core.Domain.MemoryMap
