namespace Application.Core.Domain.Monitor.MonitorEvents
{
    /// <summary>
    /// Event number held in a byte, so limited to 0–255.
    /// </summary>
    public interface IMonitorEventNumber
    {
        byte Number { get; }
    }
} // namespace Application.Core.Domain.Monitor
