using System.Collections.Generic;
using Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    /// <summary>
    /// The SMS notifications of one event.
    /// </summary>
    public class TransmitterEventSmsNotifications
    {
        public List<TransmitterEventSmsNotification> Notifications { get; set; } = new List<TransmitterEventSmsNotification>();
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
