namespace Application.Core.Domain.ConnectionChannel
{
    /// <summary>
    /// Phone number of one monitoring server reached by SMS.
    /// </summary>
    public class SmsModeServerBaseInfo
    {
        public string PhoneNumber { get; set; }

        public SmsModeServerBaseInfo Clone()
        {
            return (SmsModeServerBaseInfo)MemberwiseClone();
        }
    }
} // namespace Application.Core.Domain.ConnectionChannel
