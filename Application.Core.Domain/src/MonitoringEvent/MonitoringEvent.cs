namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Event numbers of CPX panel events as byte constants, so they can be passed straight to a
    /// MonitoringEventBase constructor. The notification and state codes are the ones of the
    /// Notifications and ServiceDeviceItems enums; the GPRS watchdog is the cellular watchdog.
    /// </summary>
    public static class MonitoringEvent
    {
        public static class Notifications
        {
            public const byte MODEM_RESET = (byte)Domain.MonitoringEvent.Notifications.MODEM_RESET;
            public const byte FIFO_FAILURE = (byte)Domain.MonitoringEvent.Notifications.FIFO_FAILURE;
            public const byte FIFO_OVERFLOW = (byte)Domain.MonitoringEvent.Notifications.FIFO_OVERFLOW;
            public const byte TIME_LOST = (byte)Domain.MonitoringEvent.Notifications.TIME_LOST;
            public const byte TIME_UPDATE = (byte)Domain.MonitoringEvent.Notifications.TIME_UPDATE;
            public const byte CONFIGURATION_CHANGED = (byte)Domain.MonitoringEvent.Notifications.CONFIGURATION_CHANGED;
            public const byte GSM_WATCHDOG = (byte)Domain.MonitoringEvent.Notifications.GSM_WATCHDOG;
            public const byte GPRS_WATCHDOG = (byte)Domain.MonitoringEvent.Notifications.CELLULAR_WATCHDOG;
        }

        public static class States
        {
            public const byte GSMJamming = (byte)ServiceDeviceItems.JAMMING;
        }

        /// <summary>
        /// Keypad alarm kinds, numbered from 0.
        /// </summary>
        public static class KeypadAlarmSettings
        {
            public const byte BURGLARY = 0;
            public const byte FIRE = 1;
            public const byte FIRE_END = 2;
            public const byte HELP = 3;
        }
    }
} // namespace Application.Core.Domain.MonitoringEvent
