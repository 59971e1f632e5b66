/*
 * Picks, for a device, the events factory whose Type equals the device's type and returns that
 * factory's event groups. The factories are created once in a static array that all calls share.
 */
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Exceptions;
using Application.Core.Models;
using Application.Core.Services.EventsMonitoringService.Utils;
using Application.Core.Services.EventsMonitoringService.Utils.Transmitter;

namespace Application.Core.Services.EventsMonitoringService
{
    /// <summary>
    /// Builds the monitoring event groups of a device with the events factory of its model.
    /// </summary>
    public class EventMonitoringService : IEventMonitoringService
    {
        /// <summary>
        /// If two factories report the same type, the one earlier in this array is always used.
        /// </summary>
        private static readonly IEventsFactory[] Factories =
        {
            new CPX200NBEventsFactory(),
            new CPX230NWBEventsFactory(),
            new CPX300WEventsFactory(),
            new EPX400EventsFactory(),
            new EPX400XCEventsFatory(),
            new EPX400A20CUEventsFatory(),
            new Lx400XCEventsFactory(),
            new LX20BEventsFactory(),
            new LX2NBEventsFactory(),
            new LX30BEventsFactory(),
            new LX3NBEventsFactory(),
            new PX200NBEventsFactory(),
            new WX2NBEventsFactory()
        };

        /// <summary>
        /// NotSupportedDeviceException for a model without events.
        /// </summary>
        public MonitoringEventGroupsModel GetEvents(IDevice device)
        {
            // device.Type is read without a null check, so a null device fails here.
            var factory = Factories.FirstOrDefault(f => f.Type == device.Type);
            if (factory == null)
            {
                throw new NotSupportedDeviceException(device.Type);
            }

            // The result can still be null, for example from CPX230NWBEventsFactory when the
            // device is not an ICpxDevice.
            return factory.GetEvents(device);
        }
    }
}
