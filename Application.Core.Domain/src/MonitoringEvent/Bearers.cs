namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Transmission path of a WX2NB bearer event.
    /// </summary>
    public enum Bearers
    {
        SERVER = 0
    }
} // namespace Application.Core.Domain.MonitoringEvent
