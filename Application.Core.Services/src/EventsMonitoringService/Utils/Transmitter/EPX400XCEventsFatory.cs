using System;
using Application.Core.Domain.Device;

namespace Application.Core.Services.EventsMonitoringService.Utils.Transmitter {
    /// <summary>
    /// Only the device type changes. All events come unchanged from EPX400EventsFactory.
    /// </summary>
    public class EPX400XCEventsFatory : EPX400EventsFactory {
        public override DeviceType Type {
            get { return DeviceType.EPX400XC; }
        }

        public EPX400XCEventsFatory() : base() { }
    }
}
