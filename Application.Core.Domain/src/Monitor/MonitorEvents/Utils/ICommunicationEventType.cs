using Application.Core.Domain.Monitoring;

namespace Application.Core.Domain.Monitor.MonitorEvents.Utils
{
    /// <summary>
    /// Events exposing a communication event type, read-only.
    /// </summary>
    public interface ICommunicationEventType
    {
        Monitoring.MonitoringEvent.CommunicationEventType Type { get; }
    }
}
