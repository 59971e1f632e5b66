using System;
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Resources;

namespace Application.Core.Services.EventsMonitoringService.Utils
{
    /// <summary>
    /// Inherits everything from the LX20B factory except the group texts, the device type and the
    /// two event lists below.
    /// </summary>
    public class LX30BEventsFactory : LX20BEventsFactory
    {
        protected override string TransmitterStatesEventsGroupDescription =>
            Resource.TransmitterStatesWithOneSimCardGroupDescription;

        protected override string TransmitterPowerEventsGroupName =>
            Resource.TransmitterPowerWithoutBatteryEventsGroup;

        protected override string TransmitterPowerEventsGroupDescription =>
            Resource.TransmitterPowerEventsGroupDescription;

        public override DeviceType Type => DeviceType.LX30B;

        /// <summary>
        /// Returns the same three events on every call, whatever device is passed, as a fresh list
        /// each time.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsControlPanelState(ITransmitterDevice device)
        {
            var list = new List<MonitoringEventModelBase>();

            // Service begin and end use the same code and differ only by event type.
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_SERVICE_BEGIN,
                DeviceEvent = new MonitoringEventBase(Domain.MonitoringEvent.MonitoringEventType.ServiceBegin,
                    (byte) 9), IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });

            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_SERVICE_END,
                DeviceEvent = new MonitoringEventBase(Domain.MonitoringEvent.MonitoringEventType.ServiceEnd, (byte) 9),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });

            // This is the only event here that sets a MonitoringGroupType; the others keep the
            // model's default.
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__MODEM_RESET,
                DeviceEvent = new MonitoringEventBase(
                    Domain.MonitoringEvent.MonitoringEventType.ControlPanelNotificationEvent, (byte) 3),
                MonitoringGroupType = MonitoringGroupType.GsmModemParameters,
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });

            return list;
        }

        /// <summary>
        /// Both power events skip the initial-state event; their other flags keep the model's
        /// defaults.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsControlPanelPower(ITransmitterDevice device)
        {
            var list = new List<MonitoringEventModelBase>();

            // Begin and end share code 0 and differ only by fail versus restore type.
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__POWER,
                DeviceEvent = new MonitoringEventBase(Domain.MonitoringEvent.MonitoringEventType.ControlPanelFailState,
                    (byte) 0), IsSkipInitialStateEvent = true
            });

            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__POWER,
                DeviceEvent = new MonitoringEventBase(Domain.MonitoringEvent.MonitoringEventType.ControlPanelRestoreState,
                    (byte) 0), IsSkipInitialStateEvent = true
            });

            return list;
        }
    }
}
