namespace Application.Core.Domain.Sms
{
    /// <summary>
    /// A phone number the device sends event notifications to by SMS.
    /// </summary>
    public interface ISmsNotification
    {
        string PhoneNumber { get; set; }
    }
} // namespace Application.Core.Domain.Sms
