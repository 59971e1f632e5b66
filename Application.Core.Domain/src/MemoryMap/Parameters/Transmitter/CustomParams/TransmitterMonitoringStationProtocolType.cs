/*
 * Stores the monitoring station protocol as a byte and exposes it as the
 * MonitoringStationProtocolType enum.
 */
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
{
    public class TransmitterMonitoringStationProtocolType : ByteParam
    {
        public TransmitterMonitoringStationProtocolType()
            : base(TransmitterParamIndexes.MonitoringStationProtocolType)
        {
        }

        /// <summary>
        /// The casts do no checking in either direction, so a byte with no matching enum member
        /// still reads back as that number.
        /// </summary>
        public MonitoringStationProtocolType ProtocolType
        {
            get => (MonitoringStationProtocolType)Value;
            set => Value = (byte)value;
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.CustomParams
