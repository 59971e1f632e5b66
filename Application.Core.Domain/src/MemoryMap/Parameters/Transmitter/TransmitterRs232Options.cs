/*
 * Maps five flags of the transmitter's RS-232 option byte onto bits 0 through 4 of the ByteParam
 * value through GetBit and SetBit. Bits 5 to 7 are left alone by these properties, and setting one
 * flag keeps the others.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterRs232Options : ByteParam
    {
        public TransmitterRs232Options()
            : base(TransmitterParamIndexes.Rs232Options)
        {
        }

        /// <summary>
        /// Bit 0 has the value 0x01, so setting it on a stored byte of 0x04 gives 0x05.
        /// </summary>
        public bool IsRs232BufferFlushingAfterReceivingAsciiCharacter
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        public bool IsDisableDataReceiving
        {
            get => GetBit(1);
            set => SetBit(1, value);
        }

        public bool IsDisableDataSending
        {
            get => GetBit(2);
            set => SetBit(2, value);
        }

        public bool IsHalfDuplexMode
        {
            get => GetBit(3);
            set => SetBit(3, value);
        }

        public bool IsRetransmitTestMessageToServer
        {
            get => GetBit(4);
            set => SetBit(4, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
