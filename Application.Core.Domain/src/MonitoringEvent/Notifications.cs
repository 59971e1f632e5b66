namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Notification codes carried as the event number of CPX NOTIFICATION events, the codes the
    /// CPX300W and CPX230NWB events factories write as numbers (0x1A and 0x1B are the Ethernet and
    /// Wi-Fi watchdogs).
    /// </summary>
    public enum Notifications
    {
        STARTUP = 0x00,
        TIME_UPDATE = 0x01,
        MODEM_RESET = 0x03,
        CONFIGURATION_CHANGED = 0x04,
        CLIP = 0x05,
        GSM_WATCHDOG = 0x06,
        CELLULAR_WATCHDOG = 0x07,
        FIFO_FAILURE = 0x09,
        FIFO_OVERFLOW = 0x0A,
        TIME_LOST = 0x12,
        DUALSIM_SWITCH_TO_SIM1 = 0x13,
        DUALSIM_SWITCH_TO_SIM2 = 0x14
    }
} // namespace Application.Core.Domain.MonitoringEvent
