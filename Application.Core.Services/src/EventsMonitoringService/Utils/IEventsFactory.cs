using Application.Core.Domain.Device;
using Application.Core.Models;

namespace Application.Core.Services.EventsMonitoringService.Utils
{
    /// <summary>
    /// Builds the monitoring event groups of one device model.
    /// </summary>
    public interface IEventsFactory
    {
        DeviceType Type { get; }
        MonitoringEventGroupsModel GetEvents(IDevice device);
    }
}
