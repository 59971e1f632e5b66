namespace Application.Core.Domain.Monitor
{
    /// <summary>
    /// Normal is 0 and is therefore the default, while Reversed is 1.
    /// </summary>
    public enum EventsDirection
    {
        Normal,
        Reversed,
    }
} // namespace Application.Core.Domain.Monitor
