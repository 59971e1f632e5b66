using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Partitions;
using System.Collections.Generic;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Device with transmitter partitions and transmitter-specific monitoring events on top of
    /// IDevice.
    /// </summary>
    public interface ITransmitterDevice : IDevice
    {
        ICollection<TransmitterPartition> Partitions { get; set; }
        Monitoring.MonitoringEvent.TransmitterMonitoringEvents MonitoringEvents { get; set; }
    }
} // namespace Application.Core.Domain.Device
