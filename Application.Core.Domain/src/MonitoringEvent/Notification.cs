namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Notification codes carried as the event number of transmitter NOTIFICATION events; the
    /// numbers are the ones the transmitter event factories use (0 startup, 1 time update,
    /// 4 configuration changed, 5 CLIP, 6 and 7 the GSM and GPRS watchdogs, 15 to 17
    /// configuration and firmware).
    /// </summary>
    public enum Notification
    {
        STARTUP = 0,
        TIME_UPDATE = 1,
        CONFIGURATION_CHANGED = 4,
        CLIP = 5,
        GSM_WATCHDOG = 6,
        GPRS_WATCHDOG = 7,
        CONFIGURATION_CHANGE_START = 15,
        FIRMWARE_UPGRADE_START = 16,
        FIRMWARE_CHANGED = 17
    }
} // namespace Application.Core.Domain.MonitoringEvent
