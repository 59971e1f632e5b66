namespace Application.Core.Domain.Sms
{
    /// <summary>
    /// Which senders a device accepts SMS commands from. All, AuthorizedNumbers and Anyone are
    /// the control panel choices; AcceptAnyNumbers, OnlyAcceptFromAuthorized and
    /// DoNotAcceptFromAnyone the transmitter choices.
    /// </summary>
    public enum RestrictionKind
    {
        All = 0,
        AuthorizedNumbers,
        Anyone,
        AcceptAnyNumbers,
        OnlyAcceptFromAuthorized,
        DoNotAcceptFromAnyone
    }
} // namespace Application.Core.Domain.Sms
