/*
 * Holds compile-time limits, mostly as minimum and maximum pairs, for address, port, test period,
 * reconnection and backup server settings.
 */
namespace Application.Core.Utils
{
    /// <summary>
    /// Limits of the cellular network settings. Times are in seconds.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Const values are copied into each calling assembly when it is compiled, so a changed
        /// limit only takes effect there after a rebuild.
        /// </summary>
        public const int MAX_IP_ADDRESS_SIZE = 31;
        public const int MAX_PORT_NUMBER_SIZE = 5;

        public const int MIN_TIME_TEST_EVENTS_PERIOD_CELLULAR_NETWORK = 20;
        /// <summary>
        /// 259200 seconds is 72 hours.
        /// </summary>
        public const int MAX_TIME_TEST_EVENTS_PERIOD_CELLULAR_NETWORK = 259200;

        public const int MIN_TIME_BETWEEN_CONNECTION_ATTEMPTS_CELLULAR_NETWORK = 70;
        /// <summary>
        /// 1275 seconds is 21 minutes 15 seconds.
        /// </summary>
        public const int MAX_TIME_BETWEEN_CONNECTION_ATTEMPTS_CELLULAR_NETWORK = 1275;

        public const int MIN_CONNECTION_ATTEMPTS_PRIMARY_SERVER_GPRS = 1;
        public const int MAX_CONNECTION_ATTEMPTS_PRIMARY_SERVER_GPRS = 100;

        public const int MIN_CONNECTION_ATTEMPTS_PRIMARY_SERVER_BACKUP_GPRS = 1;
        public const int MAX_CONNECTION_ATTEMPTS_PRIMARY_SERVER_BACKUP_GPRS = 100;

        public const int MIN_DISCONNECT_TIMEFROM_BACKUP_SERVER = 15;
        /// <summary>
        /// 86400 seconds is 24 hours.
        /// </summary>
        public const int MAX_DISCONNECT_TIMEFROM_BACKUP_SERVER = 86400;
    }
}
