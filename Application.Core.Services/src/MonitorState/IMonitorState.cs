using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitor.MonitorEvents;

namespace Application.Core.Services.MonitorState
{
    /// <summary>
    /// Decodes event frames of one device into monitor events.
    /// </summary>
    public interface IMonitorState
    {
        void UpdateDeviceInfo(IDevice device);
        IEnumerable<MonitorEventBase> GetMonitorEventsFromData(byte[] eventFrame);
    }
}
