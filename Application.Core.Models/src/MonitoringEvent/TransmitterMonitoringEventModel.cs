using System.Collections.Generic;
using Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter;

namespace Application.Core.Models.MonitoringEvent
{
    /// <summary>
    /// Monitoring event of a transmitter, with the channels it is reported on and its SMS
    /// notifications.
    /// </summary>
    public class TransmitterMonitoringEventModel : MonitoringEventModelBase
    {
        /// <summary>
        /// The event reports a state (on/off) rather than a single occurrence.
        /// </summary>
        public bool IsStatusEvent { get; set; }

        /// <summary>
        /// The event may skip reporting the initial state; IsSkipInitialState is the user's choice.
        /// </summary>
        public bool IsSkipInitialStateEvent { get; set; }

        public bool IsSkipInitialState { get; set; }

        /// <summary>
        /// The event can be used to control an output.
        /// </summary>
        public bool IsOutputControlEvent { get; set; }

        public bool IsGprs { get; set; }

        public bool IsEthernet { get; set; }

        public bool IsSms { get; set; }

        public string SiaDc09DescriptionOnEvent { get; set; }

        /// <summary>
        /// 1-based index of the status message sent with the event; 0 means none.
        /// </summary>
        public short StatusMessageIndex { get; set; }

        public List<TransmitterEventSmsNotification> SmsNotifications { get; set; } = new List<TransmitterEventSmsNotification>();

        /// <summary>
        /// A new event is a status, SMS notification, monitoring and output control event; the
        /// events factories clear the flags that do not apply.
        /// </summary>
        public TransmitterMonitoringEventModel()
        {
            IsStatusEvent = IsOutputControlEvent = true;
            IsSmsNotificationEvent = true;
            IsMonitoringEvent = true;
        }
    }
}
