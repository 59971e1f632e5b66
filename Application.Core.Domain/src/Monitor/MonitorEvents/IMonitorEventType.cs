using Application.Core.Domain.MonitoringEvent;

namespace Application.Core.Domain.Monitor.MonitorEvents
{
    /// <summary>
    /// Events exposing their MonitoringEventType category, read-only.
    /// </summary>
    public interface IMonitorEventType
    {
        MonitoringEventType Type { get; }
    }
} // namespace Application.Core.Domain.Monitor
