namespace Application.Core.Domain.Sms
{
    /// <summary>
    /// A phone number the device accepts SMS commands from.
    /// </summary>
    public interface IAuthorizedPhoneNumber
    {
        string PhoneNumber { get; set; }
    }
} // namespace Application.Core.Domain.Sms
