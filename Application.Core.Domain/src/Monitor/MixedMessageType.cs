namespace Application.Core.Domain.Monitor
{
    /// <summary>
    /// None is last at 3 rather than 0, so an unset value reads as ServerStart.
    /// </summary>
    public enum MixedMessageType
    {
        ServerStart = 0,
        CommandAndArguments,
        FragmentedMessage,
        None,
    }
}
