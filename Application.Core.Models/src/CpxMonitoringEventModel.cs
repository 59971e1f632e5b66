using Application.Core.Models.MonitoringEvent;

namespace Application.Core.Models
{
    /// <summary>
    /// Monitoring event for a CPX panel, with the channels the event may go out on.
    /// </summary>
    public class CpxMonitoringEventModel : MonitoringEventModelBase
    {
        public byte SmsTextIndex { get; set; }
        public ushort SmsNumber { get; set; }
        public bool IsGprs { get; set; }
        public bool IsSms { get; set; }
        public bool IsEthernet { get; set; }
        public bool IsWifi { get; set; }
        /// <summary>
        /// Possible send Avalon Pro notifications via SMS
        /// </summary>
        public bool IsUserSms { get; set; }

        /// <summary>
        /// A new event starts enabled on GPRS, SMS, Ethernet and Wi-Fi, and is flagged for both SMS
        /// notification and monitoring. IsUserSms stays false.
        /// </summary>
        public CpxMonitoringEventModel()
        {
            IsGprs = IsSms = IsEthernet = IsWifi = true;
            IsSmsNotificationEvent = true;
            IsMonitoringEvent = true;
        }
    }
}
