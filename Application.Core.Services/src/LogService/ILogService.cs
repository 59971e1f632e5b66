using Application.Core.Domain.Device;
using Application.Core.Domain.Monitor;
using Application.Core.Domain.Monitor.MonitorEvents;
using System;
using System.Collections.Generic;

namespace Application.Core.Services.LogService
{
    public interface ILogService
    {
        DeviceType GetDeviceType();
        void LoadEventsListForDevice(DeviceType deviceType);
        void Reset();
        void SetNamesSource(string type, Func<int, string> source);
        /// <summary>
        /// A null event flushes any held fragment and resets. Otherwise the result is null when no
        /// event type matches.
        /// </summary>
        ICollection<LogEvent> GetEventName(MonitorEventBase monitorEvent,
            EventsDirection direction = EventsDirection.Normal);
    }
}
