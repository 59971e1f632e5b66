namespace Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter
{
    /// <summary>
    /// An SMS sent for a transmitter event: the index of the phone number and the 1-based index of
    /// the message text (0 for none).
    /// </summary>
    public class TransmitterEventSmsNotification
    {
        public short MessageIndex { get; set; }

        public short PhoneNumberIndex { get; set; }
    }
} // namespace Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter
