using System;
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Resources;

namespace Application.Core.Services.EventsMonitoringService.Utils.Transmitter {
    /// <summary>
    /// Power events for the EPX400_A20_CU model. The group and its description replace the
    /// inherited ones, and the power list holds only a failure begin and end pair.
    /// </summary>
    public class EPX400A20CUEventsFatory : EPX400EventsFactory {

        protected override string TransmitterPowerEventsGroup {
            get { return Resource.TransmitterPowerWithoutBatteryEventsGroup; }
        }

        protected override string TransmitterPowerEventsGroupDescription {
            get { return Resource.TransmitterPowerEventsGroupDescription; }
        }

        public override DeviceType Type {
            get { return DeviceType.EPX400A20CU; }
        }

        /// <summary>
        /// Builds a new list on each call, so a caller may change it without affecting any other
        /// call. Both events use event number 0 and set IsSkipInitialStateEvent.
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
    }
}
