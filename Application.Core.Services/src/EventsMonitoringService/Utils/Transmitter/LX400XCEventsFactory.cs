using System;
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Resources;

namespace Application.Core.Services.EventsMonitoringService.Utils.Transmitter {
    /// <summary>
    /// Inherits from EPX400XCEventsFatory, so an override added there also applies to LX400_XC
    /// unless this class replaces it.
    /// </summary>
    public class Lx400XCEventsFactory : EPX400XCEventsFatory {

        public override DeviceType Type {
            get { return DeviceType.LX400XC; }
        }

        protected override string TransmitterPowerEventsGroup {
            get { return Resource.TransmitterPowerWithoutBatteryEventsGroup; }
        }

        protected override string TransmitterPowerEventsGroupDescription {
            get { return Resource.Wx2nbTransmitterPowerEventsGroupDescription; }
        }

        /// <summary>
        /// The same begin and end pair as the EPX400_A20_CU power list, built anew on each call.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsControlPanelPower(ITransmitterDevice device) {
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();
            events.Add(new TransmitterMonitoringEventModel() {
                Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__POWER,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureBegin, 0),
                IsSkipInitialStateEvent = true
            });
            events.Add(new TransmitterMonitoringEventModel() {
                Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__POWER,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureEnd, 0),
                IsSkipInitialStateEvent = true
            });
            return events;
        }

        /// <summary>
        /// Takes the inherited list and removes entries from it in place before returning it.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(ITransmitterDevice device) {
            var events = base.EventsCommunicationWithMonitoringCenter(device);
            events.RemoveAll(e => {
                // Line1 and Line2 entries are dropped only when numbered Fault, and Line3 entries
                // only when numbered REFF. Each check compares EventNumber with the enum value
                // cast to byte.
                var ch1Removed = (e.DeviceEvent.EventType == MonitoringEventType.Line1 || e.DeviceEvent.EventType == MonitoringEventType.Line2) && e.DeviceEvent.EventNumber == (byte)MonitoringEventChannel.Fault;
                var ch2Removed = e.DeviceEvent.EventType == MonitoringEventType.Line3 && e.DeviceEvent.EventNumber == (byte)MonitoringEventChannel.REFF;
                return ch1Removed || ch2Removed;
            });
            return events;
        }
    }
}
