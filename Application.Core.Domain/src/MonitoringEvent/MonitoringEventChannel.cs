namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Reporting line state carried as the event number of Line1/Line2/Line3 events.
    /// </summary>
    public enum MonitoringEventChannel
    {
        Fault = 0,
        REFF
    }
} // namespace Application.Core.Domain.MonitoringEvent
