namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Failing part named by the event number of a WX2NB failure event.
    /// </summary>
    public enum FailItems
    {
        POWER = 0
    }
} // namespace Application.Core.Domain.MonitoringEvent
