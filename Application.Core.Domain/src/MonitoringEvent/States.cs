namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// State named by the event number of a PX200NB state event.
    /// </summary>
    public enum States
    {
        JAMMING = 0,
        SERVICE
    }
} // namespace Application.Core.Domain.MonitoringEvent
