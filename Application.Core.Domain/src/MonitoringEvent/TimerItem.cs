namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Timer named by the event number of a PX200NB timer event.
    /// </summary>
    public enum TimerItem
    {
        OFFHOOK = 0,
        OFFHOOK_IDLE,
        RS232_TEST
    }
} // namespace Application.Core.Domain.MonitoringEvent
