namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// Detector that can signal its alarms with its LED.
    /// </summary>
    public interface IDetectorWithLED
    {
        bool SignalAlarmWithLED { get; set; }
    }
}
