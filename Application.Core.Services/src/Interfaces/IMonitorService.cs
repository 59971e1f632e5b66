using System;
using System.Collections.Generic;
using Application.Core.Domain.Monitor;
using Application.Core.Services.OsmCommandClient;

namespace Application.Core.Services
{
    /// <summary>
    /// The events received from the monitored device.
    /// </summary>
    public interface IMonitorService
    {
        IEnumerable<MonitorFilteringEventType> GetMonitorFilteringEventTypes(Action selectionChanged);
        IEnumerable<LogEvent> GetLogEvents(Func<LogEvent, bool> predicate);
    }
}
