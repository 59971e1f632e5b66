using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Jallanor.Domain.Events.Types;

namespace Application.Core.Models.MonitoringEvent
{
    /// <summary>
    /// A device event as the monitoring and SMS settings show it: its name, its group and the
    /// channels it is reported on. Smart home events carry the event they stand for.
    /// </summary>
    public class MonitoringEventModelBase
    {
        public string Name { get; set; }

        /// <summary>
        /// The name shown when the event stands for its whole group.
        /// </summary>
        public string NameGrouped { get; set; }

        public MonitoringEventBase DeviceEvent { get; set; }

        public MonitoringGroupType MonitoringGroupType { get; set; }

        public bool IsGroupEvent { get; set; }

        public bool IsMonitoringEvent { get; set; }

        public bool IsSmsNotificationEvent { get; set; }

        public CpxEvent SmartHomeCpxEvent { get; set; }

        public ZoneEvent SmartHomeZoneEvent { get; set; }

        public bool IsSmartHomeCpxEvent => SmartHomeCpxEvent != null;

        public bool IsSmartHomeZoneEvent => SmartHomeZoneEvent != null;

        public bool IsSmartHomeEvent => IsSmartHomeCpxEvent || IsSmartHomeZoneEvent;

        /// <summary>
        /// The number shown to the user when it differs from the event number (e.g. the partition
        /// index of a stay-arm event, or the 1-based number of a zone). Null when the event number
        /// is shown.
        /// </summary>
        public byte? VirtualNumber { get; private set; }

        public void SetVirtualNumber(byte virtualNumber)
        {
            VirtualNumber = virtualNumber;
        }
    }
}
