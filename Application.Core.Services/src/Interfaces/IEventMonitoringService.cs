using Application.Core.Domain.Device;
using Application.Core.Models;

namespace Application.Core.Services
{
    /// <summary>
    /// Builds the monitoring event groups a device offers.
    /// </summary>
    public interface IEventMonitoringService
    {
        MonitoringEventGroupsModel GetEvents(IDevice device);
    }
}
