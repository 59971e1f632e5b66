namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Notification codes carried as the event number of WX2NB COMMUNICATION events, counted up from STARTUP = 0.
    /// </summary>
    public enum NotificationsEnum
    {
        STARTUP = 0,
        TIME_UPDATE,
        CONFIGURATION_CHANGE_START,
        CONFIGURATION_CHANGED,
        FIRMWARE_UPGRADE_START,
        FIRMWARE_CHANGED
    }
} // namespace Application.Core.Domain.MonitoringEvent
