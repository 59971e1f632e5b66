namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// General state carried as the event number of a WX2NB COMMUNICATION event.
    /// </summary>
    public enum StateGeneral
    {
        SERVICE = 0,
        WIFI_WATCHDOG
    }
} // namespace Application.Core.Domain.MonitoringEvent
