namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Notification codes carried as the event number of CPX NOTIFICATION events, counted up from STARTUP = 0.
    /// </summary>
    public enum Notifications
    {
        STARTUP = 0,
        MODEM_RESET,
        FIFO_FAILURE,
        FIFO_OVERFLOW,
        TIME_LOST,
        TIME_UPDATE,
        CONFIGURATION_CHANGED,
        GSM_WATCHDOG,
        CELLULAR_WATCHDOG,
        CLIP,
        DUALSIM_SWITCH_TO_SIM1,
        DUALSIM_SWITCH_TO_SIM2
    }
} // namespace Application.Core.Domain.MonitoringEvent
