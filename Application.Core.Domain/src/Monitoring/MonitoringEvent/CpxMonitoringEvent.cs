using Application.Core.Domain.MonitoringEvent;

namespace Application.Core.Domain.Monitoring.MonitoringEvent
{
    /// <summary>
    /// One monitoring event of a CPX panel with its reporting settings: the channels it is sent
    /// over, the SMS recipients it goes to (bit i for notification number i) and the index of its
    /// SMS text (0 for none).
    /// </summary>
    public class CpxMonitoringEvent : MonitoringEventBase
    {
        public bool IsGprs { get; set; }

        public bool IsSms { get; set; }

        public bool IsEthernet { get; set; }

        public bool IsWifi { get; set; }

        public ushort SmsNumber { get; set; }

        public byte SmsTextIndex { get; set; }

        public CpxMonitoringEvent(MonitoringEventType eventType, byte eventNumber)
            : base(eventType, eventNumber)
        {
        }
    }
} // namespace Application.Core.Domain.Monitoring.MonitoringEvent
