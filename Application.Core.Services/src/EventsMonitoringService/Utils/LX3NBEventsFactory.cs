using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Resources;

namespace Application.Core.Services.EventsMonitoringService.Utils
{
    /// <summary>
    /// Reuses the LX30B factory and overrides only the device type, the phone-line group title, the
    /// monitoring-center event list and the phone-line event list. Everything else is inherited
    /// unchanged.
    /// </summary>
    public class LX3NBEventsFactory : LX30BEventsFactory
    {
        /// <summary>
        /// Ties this factory to the LX3NBEU device type. Any code that chooses a factory by Type
        /// will get this one for that model.
        /// </summary>
        public override DeviceType Type => DeviceType.LX3NB;
        /// <summary>
        /// Gives this model's phone-line event group a title of its own, in place of the base
        /// class's title.
        /// </summary>
        protected override string PhoneLineEventsGroupDescription => Resource.PhoneLineWithoutPstnEventsGroupDescription;

        /// <summary>
        /// Returns a new list on every call, so callers may change it freely without affecting
        /// later calls. The contents are the same whatever device is passed in. This method does
        /// not call the base version, so none of the base class's events are included unless they
        /// are repeated here. Each event is identified by its type and number together. The same
        /// number can appear under different types without clashing: 8 is jamming under StateBegin
        /// and StateEnd, and 3G under BearerLost and BearerRestored. Within a single type, each
        /// number appears only once in this list.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(ITransmitterDevice device) =>
            new List<MonitoringEventModelBase>
            {
                // notify
                new TransmitterMonitoringEventModel {
                    // Entries are listed in this order, not in numeric order: notification codes
                    // run 1, 15, 4, 16, 17. The two watchdog entries below, 6 and 7, are also of
                    // type Notification, even though they sit under the "states" heading. Most
                    // entries set both flags to false explicitly. The jamming pair sets only
                    // IsStatusEvent, and the SMS limit lock pair sets neither flag, so those
                    // entries keep the model's default values. Every "lost" entry is paired with a
                    // "restore" entry that has the same bearer number (0 to 3, then 7 to 9), and
                    // jamming begin and end share 8. A new bearer or state should be added as both
                    // halves of its pair.
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 1),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGE_START,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 15),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 4),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_UPGRADE_START,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 16),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_CHANGED,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 17),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },

                // states
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 6),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 7),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_STATE_BEGIN__States__JAMMING,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.StateBegin, 8),
                    IsStatusEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_STATE_END__States__JAMMING,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.StateEnd, 8),
                    IsStatusEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_FACILITY_LOCK__Locks__SMSLIMIT,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FacilityLock, 0),
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_FACILITY_UNLOCK__Locks__SMSLIMIT,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FacilityUnlock, 0),
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__CELLULAR_NETWORK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 0),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__CELLULAR_NETWORK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, 0),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__GPRS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 1),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__GPRS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, 1),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__SERVER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 2),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__SERVER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, 2),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__SMS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 3),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__SMS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, 3),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__2G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 7),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__2G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, 7),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__3G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 8),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__3G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, 8),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__4G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 9),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__4G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, 9),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                }
            };

        /// <summary>
        /// This replaces the base class's phone-line list and does not add to it. None of these
        /// entries set either flag, so all of them use the model's default values.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsPhoneLine(ITransmitterDevice transmitterDevice) =>
            new List<MonitoringEventModelBase>
            {
                new TransmitterMonitoringEventModel
                {
                    // Each timer has a timeout event and an update event that share one number: 1
                    // for the off-hook timer and 2 for the off-hook idle timer. The two events are
                    // told apart only by their type.
                    Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PhoneLineTimerTimeout, 1)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PhoneLineTimerUpdate, 1)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK_IDLE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PhoneLineTimerTimeout, 2)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK_IDLE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PhoneLineTimerUpdate, 2)
                }
            };
    }
}
