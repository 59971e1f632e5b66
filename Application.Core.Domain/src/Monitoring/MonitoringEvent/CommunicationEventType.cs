namespace Application.Core.Domain.Monitoring.MonitoringEvent
{
    /// <summary>
    /// Path over which a communication event was reported. Unknown is 0, the default.
    /// </summary>
    public enum CommunicationEventType
    {
        Unknown = 0,
        Sms,
        Gprs,
        Ethernet,
        Wifi
    }
} // namespace Application.Core.Domain.Monitoring.MonitoringEvent
