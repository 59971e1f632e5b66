namespace Application.Core.Services.EventsMonitoringService.Utils
{
    using System.Collections.Generic;
    using Application.Core.Domain.Device;
    using Application.Core.Models;
    using Application.Core.Models.MonitoringEvent;
    using Application.Core.Domain.MonitoringEvent;
    using Resources;
    using Application.Core.Domain.Monitoring.MonitoringEvent;

    /// <summary>
    /// Events factory for PX-200 NB transmitter devices
    /// </summary>
    public class PX200NBEventsFactory : IEventsFactory
    {
        /// <summary>
        /// Gets the group description for groups On/Off/Tamper 
        /// </summary>
        protected virtual string InputsOnOffGroupDescription => Resource.EventsGroupDescription_OnOff_Lock_Tamper;

        /// <summary>
        /// Gets the name of the parent outputs group
        /// </summary>
        protected virtual string OutputsEventsGroupName => Resource.OutputsEventsGroup;

        /// <summary>
        /// Gets the description of the parent outputs group.
        /// </summary>
        protected virtual string OutputsEventsGroupDescription => Resource.OutputsTransmitterEventsGroupDescription;

        /// <summary>
        /// Gets the description of the parent transmitter power and battery group
        /// </summary>
        protected virtual string TransmitterPowerEventsGroupDescription => Resource.TransmitterPowerAndBatteryEventsGroupDescription;

        /// <summary>
        /// Gets the partitions events group description
        /// </summary>
        protected virtual string PartitionEventsGroupDescription => Resource.PartitionEventsGroupDescription;

        /// <summary>
        /// Gets the phone line group description <see cref="Resource.PhoneLineEventsGroupDescription"/>
        /// </summary>
        protected virtual string PhoneLineEventsGroupDescription => Resource.PhoneLineEventsGroupDescription;

        /// <summary>
        /// Gets the transmitter states group description <see cref="Resource.TransmitterStatesGroupDescription"/>
        /// </summary>
        protected virtual string TransmitterStatesEventsGroupDescription => Resource.TransmitterStatesGroupDescription;

        /// <summary>
        /// Gets the group description
        /// </summary>
        protected virtual string CommunicationWithMonitoringCenterEventsGroupDescription => 
            Resource.CommunicationWithMonitoringCenterEventsGroupDescription;

        /// <summary>
        /// Gets the group description
        /// </summary>
        protected virtual string InformationEventsGroupDescription => Resource.TransmitterInformationEventsGroupDescription;

        /// <summary>
        /// Gets the device type
        /// </summary>
        public DeviceType Type => DeviceType.PX200NB;

        /// <summary>
        /// Gets the events
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Parent events groups</returns>
        public MonitoringEventGroupsModel GetEvents(IDevice device)
        {
            // Only transmitter devices expose the Counts this factory reads. Any other device
            // yields null rather than an empty model, so callers must handle null.
            if (!(device is ITransmitterDevice transmitterDevice))
            {
                return null;
            }

            // Groups are passed to the builder in this order: inputs, outputs, power, partitions,
            // phone line, states, communication, information. Each helper returns its own group
            // list.
            return new EventsGroupsBuilder()
                .AddGroups(GetInputsEventsGroup(transmitterDevice))
                .AddGroups(GetOutputsEventsGroup(transmitterDevice))
                .AddGroups(GetControlPanelPowerEventsGroup(transmitterDevice))                
                .AddGroups(GetPartitionEventsGroup(transmitterDevice))
                .AddGroups(GetPhoneLineEventsGroup(transmitterDevice))
                .AddGroups(GetControlPanelStatesEventsGroup(transmitterDevice))
                .AddGroups(GetCommunicationWithMonitoringCenterEventsGroup(transmitterDevice))
                .AddGroups(GetInformationEventsGroup(transmitterDevice))
                .Build();
        }

        private ICollection<MonitoringEventGroupModel> GetPhoneLineEventsGroup(ITransmitterDevice transmitterDevice)
        {
            // This is one flat group with no subgroups; the phone line events sit straight under
            // it.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.PhoneLine, this.PhoneLineEventsGroupDescription)
                .AddEvents(EventsPhoneLine(transmitterDevice))
                .Build();
        }

        private List<MonitoringEventModelBase> EventsPhoneLine(ITransmitterDevice transmitterDevice)
        {
            // The phone line failure and the two off-hook timers each appear as a pair: end and
            // begin for the failure, timeout and update for each timer.
            return new List<MonitoringEventModelBase>
            {
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__PHONE_LINE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureEnd, (byte)FailItem.PhoneLine)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__PHONE_LINE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureBegin, (byte)FailItem.PhoneLine)
                },

                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerTimeout, (byte)TimerItem.OFFHOOK)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerUpdate, (byte)TimerItem.OFFHOOK)
                },

                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK_IDLE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerTimeout, (byte)TimerItem.OFFHOOK_IDLE)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK_IDLE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerUpdate, (byte)TimerItem.OFFHOOK_IDLE)
                }
            };
        }

        /// <summary>
        /// Gets the events for communication with the monitoring center
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Parent group with events</returns>
        protected List<MonitoringEventGroupModel> GetCommunicationWithMonitoringCenterEventsGroup(ITransmitterDevice device)
        {
            // Besides the name and description, this group receives a third text, the watchdog
            // description. The inputs group likewise passes more than one description.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.CommunicationWithMonitoringCenterEventsGroup, 
                    this.CommunicationWithMonitoringCenterEventsGroupDescription,
                    Resource.WatchdogCommunicationWithMonitoringCenterEventsGroupDescription)
                .AddEvents(EventsCommunicationWithMonitoringCenter(device))
                .Build();
        }

        /// <summary>
        /// Gets the events list for communication with the monitoring center
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events list</returns>
        protected virtual List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(ITransmitterDevice device)
        {
            // Notification, state, lock, timer and bearer events share one flat list. The method
            // is virtual, so a derived factory can replace the whole list.
            return new List<MonitoringEventModelBase>
            {
                new TransmitterMonitoringEventModel
                {
                    // Most entries here set all three flags to false explicitly. Entries that omit
                    // a flag keep whatever default the model gives it.
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, (byte)Notification.TIME_UPDATE),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGE_START,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, (byte)Notification.CONFIGURATION_CHANGE_START),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, (byte)Notification.CONFIGURATION_CHANGED),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_UPGRADE_START,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, (byte)Notification.FIRMWARE_UPGRADE_START),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_CHANGED,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, (byte)Notification.FIRMWARE_CHANGED),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, (byte)Notification.GSM_WATCHDOG),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, (byte)Notification.GPRS_WATCHDOG),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_STATE_BEGIN__States__JAMMING,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.StateBegin, (byte)States.JAMMING),
                    IsStatusEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_STATE_END__States__JAMMING,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.StateEnd, (byte)States.JAMMING),
                    IsStatusEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FACILITY_LOCK__Locks__SMSLIMIT,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FacilityLock, (byte)0x00)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FACILITY_UNLOCK__Locks__SMSLIMIT,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FacilityUnlock, (byte)0x00)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__RS232_TEST,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerTimeout, (byte)TimerItem.RS232_TEST)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__RS232_TEST,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerUpdate, (byte)TimerItem.RS232_TEST)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__CELLULAR_NETWORK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, (byte)Bearer.CELLULAR_NETWORK),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__CELLULAR_NETWORK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, (byte)Bearer.CELLULAR_NETWORK),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__GPRS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, (byte)Bearer.GPRS),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__GPRS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, (byte)Bearer.GPRS),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__SERVER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, (byte)Bearer.SERVER),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__SERVER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, (byte)Bearer.SERVER),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__SMS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, (byte)Bearer.SMS),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__SMS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestored, (byte)Bearer.SMS),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                }
            };
        }

        /// <summary>
        /// Gets the group of informational events
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Parent group with events</returns>
        protected List<MonitoringEventGroupModel> GetInformationEventsGroup(ITransmitterDevice device)
        {
            // This is a flat group whose events come from the virtual EventsInformation.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.InformationEventsGroup, this.InformationEventsGroupDescription)
                .AddEvents(EventsInformation(device))
                .Build();
        }

        /// <summary>
        /// Gets the events list for informational events
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events list</returns>
        protected virtual List<MonitoringEventModelBase> EventsInformation(ITransmitterDevice device)
        {
            return new List<MonitoringEventModelBase>
            {
                new TransmitterMonitoringEventModel
                {
                    // STARTUP and CLIP are the only information events, and both set all three
                    // flags to false.
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__STARTUP,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, (byte)Notification.STARTUP),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, (byte)Notification.CLIP),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                }
            };
        }

        /// <summary>
        /// Gets the input subgroups
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Input subgroups</returns>
        protected List<MonitoringEventGroupModel> GetInputsEventsGroup(ITransmitterDevice device)
        {
            // There are six subgroups, one per input event kind, each built from a per-zone list.
            // All six lists share the same zone numbering: event numbers 1 to Zones - 1, plus
            // event 0 shown as zone Zones.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.Inputs, this.InputsOnOffGroupDescription, 
                    Resource.EventsGroupDescription_OnOff_Tamper,
                    Resource.EventsGroupDescription_OnOff)
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_ON_GroupDescription, null, EventsInputsArm(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_OFF_GroupDescription, null, EventsInputsDisarm(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_LOCK, null, EventsInputsLock(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_UNLOCK, null, EventsInputsUnlock(device))
                .AddSubGroup(Resource.MonitorEventEvent_WIRED_INPUT_TAMPER, null, EventsInputsTamperBegin(device))
                .AddSubGroup(Resource.MonitorEventEvent_WIRED_INPUT_TAMPER_END, null, EventsInputsTamperRestore(device))
                .Build();
        }

        /// <summary>
        /// Gets the inputs set events with on state
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events</returns>
        protected List<MonitoringEventModelBase> EventsInputsArm(ITransmitterDevice device)
        {
            // List order follows the shown number: zones 1 to Zones first, then the external
            // inputs.
            var eventsList = new List<MonitoringEventModelBase>();

            // This runs Zones - 1 times, so zones 1 to Zones - 1 keep their own number as the
            // event number, and the top zone is added separately below. With Zones = 0 or 1 the
            // loop adds nothing, and the list holds only the event 0 entry.
            for (int i = 0; i < device.Counts.Zones - 1; i++)
            {
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_ON,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputOn, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsSkipInitialStateEvent = true
                };
                eventsList.Add(e);
            }

            // The highest zone is not reported under its own number. It uses event number 0 and is
            // shown as zone Zones only through its virtual number. For Zones = 8, the loop above
            // yields event numbers 1 to 7, and this entry covers event 0, shown as zone 8.
            var eLastZone = new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_INPUT_ON,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputOn, 0x00),
                MonitoringGroupType = MonitoringGroupType.Input,
                IsSkipInitialStateEvent = true
            };
            // In the default unchecked context the byte cast keeps the low eight bits, so a zone
            // count above 255 would wrap (256 becomes 0). With Zones = 0 the virtual number is 0.
            eLastZone.SetVirtualNumber((byte)device.Counts.Zones);
            eventsList.Add(eLastZone);

            // External inputs are numbered straight after the zones. Their event number starts at
            // Zones and their virtual number is one higher. With Zones = 8 and two external
            // inputs, the event numbers are 8 and 9 and the shown numbers are 9 and 10. Only this
            // on list carries external inputs; the off, lock, unlock and tamper lists stop at the
            // zones.
            for (int i = 0; i < device.Counts.ExternalInputs; i++)
            {
                // Unlike the zone entries, external inputs use their own resource name and set
                // IsSkipInitialStateEvent to false.
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_ON_EXTERNAL,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputOn, (byte)(device.Counts.Zones + i)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsSkipInitialStateEvent = false,
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                };
                // This is one above the event number, so external inputs continue the 1-based
                // shown numbering of the zones.
                e.SetVirtualNumber((byte)(device.Counts.Zones + i + 1));
                eventsList.Add(e);
            }
            return eventsList;
        }

        /// <summary>
        /// Gets the inputs events with off state
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events</returns>
        protected List<MonitoringEventModelBase> EventsInputsDisarm(ITransmitterDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();

            // This uses the same split as the on list: zones 1 to Zones - 1 by their own number,
            // and the top zone as event 0. No external input entries are added here.
            for (int i = 0; i < device.Counts.Zones - 1; i++)
            {
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_OFF,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputOff, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsSkipInitialStateEvent = true
                };
                eventsList.Add(e);
            }

            // Event 0 with virtual number Zones, matching the top-zone entry of the on list.
            var eLastZone = new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_INPUT_OFF,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputOff, 0x00),
                MonitoringGroupType = MonitoringGroupType.Input,
                IsSkipInitialStateEvent = true
            };
            eLastZone.SetVirtualNumber((byte)device.Counts.Zones);
            eventsList.Add(eLastZone);
            return eventsList;
        }

        /// <summary>
        /// Gets the inputs events with lock state
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events</returns>
        protected List<MonitoringEventModelBase> EventsInputsLock(ITransmitterDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();

            // Numbering is as in the on list, but unlike on and off, the lock entries set
            // IsSkipInitialStateEvent to false.
            for (int i = 0; i < device.Counts.Zones - 1; i++)
            {
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_LOCK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputLock, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                };
                eventsList.Add(e);
            }

            var eLastZone = new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_INPUT_LOCK,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputLock, 0x00),
                MonitoringGroupType = MonitoringGroupType.Input,
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            };
            eLastZone.SetVirtualNumber((byte)device.Counts.Zones);
            eventsList.Add(eLastZone);
            return eventsList;
        }

        /// <summary>
        /// Gets the inputs events with unlock state
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events</returns>
        protected List<MonitoringEventModelBase> EventsInputsUnlock(ITransmitterDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();

            // Numbering and flags match the lock list, so each zone has a lock entry and an unlock
            // entry with the same number.
            for (int i = 0; i < device.Counts.Zones - 1; i++)
            {
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_UNLOCK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputUnlock, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                };
                eventsList.Add(e);
            }

            var eLastZone = new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_INPUT_UNLOCK,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputUnlock, 0x00),
                MonitoringGroupType = MonitoringGroupType.Input,
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            };
            eLastZone.SetVirtualNumber((byte)device.Counts.Zones);
            eventsList.Add(eLastZone);
            return eventsList;
        }

        /// <summary>
        /// Gets the inputs events with tamper begin state
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events</returns>
        protected List<MonitoringEventModelBase> EventsInputsTamperBegin(ITransmitterDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();

            // Tamper begin and tamper restore are the only input events marked as both status
            // events and SMS notification events.
            for (int i = 0; i < device.Counts.Zones - 1; i++)
            {
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_TAMPER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputTamper, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = true,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = true
                };
                eventsList.Add(e);
            }

            var eLastZone = new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_INPUT_TAMPER,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.InputTamper, 0x00),
                MonitoringGroupType = MonitoringGroupType.Input,
                IsStatusEvent = true,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = true
            };
            eLastZone.SetVirtualNumber((byte)device.Counts.Zones);
            eventsList.Add(eLastZone);
            return eventsList;
        }

        /// <summary>
        /// Gets the inputs events with tamper end state
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events</returns>
        protected List<MonitoringEventModelBase> EventsInputsTamperRestore(ITransmitterDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();

            // This uses the TamperRestore event type rather than an input-specific type. Numbering
            // and flags are as for tamper begin.
            for (int i = 0; i < device.Counts.Zones - 1; i++)
            {
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_TAMPER_RESTORE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TamperRestore, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = true,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = true
                };
                eventsList.Add(e);
            }

            var eLastZone = new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_INPUT_TAMPER_RESTORE,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.TamperRestore, 0x00),
                MonitoringGroupType = MonitoringGroupType.Input,
                IsStatusEvent = true,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = true
            };
            eLastZone.SetVirtualNumber((byte)device.Counts.Zones);
            eventsList.Add(eLastZone);
            return eventsList;
        }

        /// <summary>
        /// Gets the outputs subgroups
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Outputs subgroups</returns>
        protected List<MonitoringEventGroupModel> GetOutputsEventsGroup(ITransmitterDevice device)
        {
            // The group name and description come from virtual properties, so a derived factory
            // can rename the group without rebuilding it.
            return new EventsGroupsBuilder()
                .AddGroup(this.OutputsEventsGroupName, this.OutputsEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_ON, null, EventsOutputsOn(device))
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_OFF, null, EventsOutputsOff(device))
                .Build();
        }

        /// <summary>
        /// Gets the outputs events with on state
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events</returns>
        protected List<MonitoringEventModelBase> EventsOutputsOn(ITransmitterDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();
            // Output event numbers are 0-based while the shown numbers are 1-based, so output
            // event 0 appears as output 1. The counter is a byte, so the loop relies on
            // WiredOutputs being at most 255.
            for (byte i = 0; i < device.Counts.WiredOutputs; i++)
            {
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_ON,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.OutputOn, i),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    IsOutputControlEvent = false
                };
                // With WiredOutputs = 3, event numbers 0, 1 and 2 become shown numbers 1, 2 and 3.
                e.SetVirtualNumber((byte)(i + 1));
                eventsList.Add(e);
            }
            return eventsList;
        }

        /// <summary>
        /// Gets the outputs events with off state
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events</returns>
        protected List<MonitoringEventModelBase> EventsOutputsOff(ITransmitterDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();
            // This uses the same numbering as the on list (event number i, shown as i + 1), so the
            // on and off entries for one output line up.
            for (byte i = 0; i < device.Counts.WiredOutputs; i++)
            {
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_OFF,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.OutputOff, i),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    IsOutputControlEvent = false
                };
                e.SetVirtualNumber((byte)(i + 1));
                eventsList.Add(e);
            }

            return eventsList;
        }

        /// <summary>
        /// Gets the partition subgroups
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Partitions subgroups</returns>
        protected List<MonitoringEventGroupModel> GetPartitionEventsGroup(ITransmitterDevice device)
        {
            // There are only arm and disarm subgroups, each holding one entry per partition.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.PartitionEventsGroup, this.PartitionEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_ARM, null, EventsPartitionsFullArm(device))
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_DISARM, null, EventsPartitionsDisarming(device))
                .Build();
        }

        /// <summary>
        /// Gets the partition events with arm state
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events</returns>
        protected List<MonitoringEventModelBase> EventsPartitionsFullArm(ITransmitterDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();

            // Partition event numbers are 0-based, and unlike zones and outputs no virtual number
            // is set. With Partitions = 4 the entries carry 0 to 3; a count of zero gives an empty
            // list.
            for (int i = 0; i < device.Counts.Partitions; i++)
            {
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PartitionFullArm, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.Partition,
                    IsSkipInitialStateEvent = true
                };
                eventsList.Add(e);
            }

            return eventsList;
        }

        /// <summary>
        /// Gets the partition events with disarm state
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events</returns>
        protected List<MonitoringEventModelBase> EventsPartitionsDisarming(ITransmitterDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();

            // This uses the same 0-based numbering as the arm list, so each partition has an arm
            // entry and a disarm entry with the same number.
            for (int i = 0; i < device.Counts.Partitions; i++)
            {
                var e = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_DISARM,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PartitionDisarm, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.Partition,
                    IsSkipInitialStateEvent = true
                };
                eventsList.Add(e);
            }

            return eventsList;
        }

        /// <summary>
        /// Gets the transmitter power events group with subgroups
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Control panel power subgroups</returns>
        protected List<MonitoringEventGroupModel> GetControlPanelPowerEventsGroup(ITransmitterDevice device)
        {
            // This is a flat power group. Its event list is private, so a derived factory can
            // change only the group description here.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.TransmitterPowerEventsGroup, this.TransmitterPowerEventsGroupDescription)
                .AddEvents(EventsControlPanelPower(device))
                .Build();
        }

        /// <summary>
        /// Power, battery and very low battery each have a begin entry and an end entry, all with
        /// IsSkipInitialStateEvent set. Only the very low battery pair also sets IsStatusEvent to
        /// false explicitly.
        /// </summary>
        private List<MonitoringEventModelBase> EventsControlPanelPower(ITransmitterDevice device)
        {
            return new List<MonitoringEventModelBase>
            {
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__POWER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureBegin, (byte)FailItem.Power),

                    IsSkipInitialStateEvent = true
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__POWER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureEnd, (byte)FailItem.Power),

                    IsSkipInitialStateEvent = true
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__BATTERY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureBegin, (byte)FailItem.Battery),

                    IsSkipInitialStateEvent = true
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__BATTERY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureEnd, (byte)FailItem.Battery),

                    IsSkipInitialStateEvent = true
                },

                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__VERY_LOW_BATTERY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureBegin, (byte)FailItem.VeryLowBattery),

                    IsSkipInitialStateEvent = true,
                    IsStatusEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__VERY_LOW_BATTERY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureEnd, (byte)FailItem.VeryLowBattery),

                    IsSkipInitialStateEvent = true,
                    IsStatusEvent = false
                }
            };
        }

        /// <summary>
        /// Gets the control panel service state events group with subgroups
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Control panel service state events group</returns>
        private List<MonitoringEventGroupModel> GetControlPanelStatesEventsGroup(ITransmitterDevice device)
        {
            // This method is private, but the list it wraps is virtual, so a derived factory
            // changes the state events through EventsControlPanelState.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.TransmitterStatesEventsGroup, this.TransmitterStatesEventsGroupDescription)
                .AddEvents(EventsControlPanelState(device))
                .Build();
        }

        /// <summary>
        /// Gets the control panel service state events list
        /// </summary>
        /// <param name="device">Transmitter device</param>
        /// <returns>Events list</returns>
        protected virtual List<MonitoringEventModelBase> EventsControlPanelState(ITransmitterDevice device)
        {
            // Service begin and service end share the SERVICE state item and differ only in event
            // type.
            return new List<MonitoringEventModelBase>
            {
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_SERVICE_BEGIN,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.StateBegin, (byte)States.SERVICE),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_SERVICE_END,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.StateEnd, (byte)States.SERVICE),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                }
            };
        }
    }
}
