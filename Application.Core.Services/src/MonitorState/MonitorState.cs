using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitor.MonitorEvents;

namespace Application.Core.Services.MonitorState
{
    /// <summary>
    /// Decodes the event frames of the device being monitored or whose history is read.
    /// </summary>
    public class MonitorState : IMonitorState
    {
        /// <summary>
        /// The device the frames come from; set before its frames are decoded.
        /// </summary>
        public IDevice Device { get; private set; }

        public void UpdateDeviceInfo(IDevice device)
        {
            Device = device;
        }

        /// <summary>
        /// Every event of the frame, in frame order; a frame cut short gives the events before the
        /// cut.
        /// </summary>
        public IEnumerable<MonitorEventBase> GetMonitorEventsFromData(byte[] eventFrame)
        {
            return MonitorEventBase.FromFrame(eventFrame);
        }
    }
}
