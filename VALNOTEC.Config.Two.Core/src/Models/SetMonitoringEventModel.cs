using Application.Core.Models.MonitoringEvent;

namespace VALNOTEC.Config.Two.Core.Models
{
    /// <summary>
    /// A monitoring event checked or unchecked in a monitoring view, handed to the view's SetEvent
    /// action.
    /// </summary>
    public class SetMonitoringEventModel
    {
        public MonitoringEventModelBase MonitoringEventModel { get; set; }

        public bool IsSelected { get; set; }
    }
}
