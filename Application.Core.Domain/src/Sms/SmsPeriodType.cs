namespace Application.Core.Domain.Sms
{
    /// <summary>
    /// Validity period of an SMS, stored as the relative validity-period code of the SMS
    /// standard: codes up to 143 count 5 minutes each from 5 minutes, up to 167 add half hours to
    /// 12 hours, up to 196 count days, above that weeks.
    /// </summary>
    public enum SmsPeriodType
    {
        Minutes5 = 0,
        Minutes30 = 5,
        Hour1 = 11,
        Hours6 = 71,
        Hours12 = 143,
        Day1 = 167,
        Days2 = 168,
        Days3 = 169,
        Week1 = 173,
        Weeks5 = 197,
        Maximum = 255
    }
} // namespace Application.Core.Domain.Sms
