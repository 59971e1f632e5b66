namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Timer named by the event number of a WX2NB timer event.
    /// </summary>
    public enum TimerItemsEnum
    {
        OFFHOOK = 0,
        OFFHOOK_IDLE
    }
} // namespace Application.Core.Domain.MonitoringEvent
