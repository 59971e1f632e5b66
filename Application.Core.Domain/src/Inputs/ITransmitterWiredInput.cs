namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// Wired transmitter input. Sensitivity and the interlocking limits are unsigned, so never
    /// negative.
    /// </summary>
    public interface ITransmitterWiredInput : IInput
    {
        uint Sensitivity { get; set; }
        bool IsInterlocking { get; set; }
        uint InterlockingViolations { get; set; }
        uint InterlockingDuration { get; set; }
        InputResponseType ResponseType { get; set; }

        bool IsLocked { get; set; }
    }
} // namespace
