/*
 * Exposes the transmitter firmware code settings byte and names only bit 0, as
 * IsFirmwarePasswordRequired.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    public class TransmitterFirmwareCodeSettings : ByteParam
    {
        public TransmitterFirmwareCodeSettings()
            : base(TransmitterParamIndexes.FirmwareCodeSettings)
        {
        }

        /// <summary>
        /// Reads and writes bit 0 alone through GetBit and SetBit; the other bits have no property.
        /// </summary>
        public bool IsFirmwarePasswordRequired
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
