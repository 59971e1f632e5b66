/*
 * Exposes the transmitter monitoring code settings byte and names only bit 0, as
 * IsMonitoringDataEncrypted.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    public class TransmitterMonitoringCodeSettings : ByteParam
    {
        public TransmitterMonitoringCodeSettings()
            : base(TransmitterParamIndexes.MonitoringCodeSettings)
        {
        }

        /// <summary>
        /// Reads and writes bit 0 alone through GetBit and SetBit; the other bits have no property.
        /// </summary>
        public bool IsMonitoringDataEncrypted
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
