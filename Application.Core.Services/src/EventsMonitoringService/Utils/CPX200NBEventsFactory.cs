/*
 * Builds, on every call, a new grouped catalogue of selectable monitoring events for a CPX_200NB
 * panel. GetEvents accepts only an ICpxDevice and passes it to one group-producing method per
 * section, collecting their lists in an EventsGroupsBuilder in a fixed order. The group methods
 * declared here feed that builder with event lists from the overrides below. Most lists are fixed.
 * The partition lists are sized by device.Counts.Partitions. No state is kept between calls, so
 * every call returns new models.
 */
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Utils;
using Resource = Application.Core.Resources.Resource;

namespace Application.Core.Services.EventsMonitoringService.Utils
{
    /// <summary>
    /// Фабрика событий для ЦПХ-200НБ
    /// </summary>
    public class CPX200NBEventsFactory : CPXEventsFactoryBase
    {
        /// <summary>
        /// This panel's peripherals section is labelled with the keypad resources, and the
        /// GetPeripheralsEventsGroup override below reads these two properties for its group title
        /// and description.
        /// </summary>
        protected override string PeripheralsEventsGroupName => Resource.KeypadsEventsGroup;
        protected override string PeripheralsEventsGroupDescription => Resource.KeypadsEventsGroupDescription;

        /// <summary>
        /// The device type whose event catalogue this factory builds.
        /// </summary>
        public override DeviceType Type => DeviceType.CPX200NB;

        /// <summary>
        /// Each AddGroups call adds the groups returned by one section method. Sections appear in
        /// the order written here, so reordering these calls reorders the catalogue. The private
        /// CPX200NB methods replace sections that differ on this model, and the emergency section
        /// combines keypad alarms with output power events.
        /// </summary>
        public override MonitoringEventGroupsModel GetEvents(IDevice device)
        {
            // The `as` cast yields null both for a null argument and for a device of another kind.
            // GetEvents then returns null rather than throwing, so callers must handle a null
            // result.
            var cpxDevice = device as ICpxDevice;
            if (cpxDevice == null) return null;
            var groupsBuilder = new EventsGroupsBuilder()
                .AddGroups(GetAlarmFromDetectorsEventsGroup(cpxDevice))
                .AddGroups(GetDetectorsTamperEventsGroup(cpxDevice))
                .AddGroups(GetOutputsEventsGroup(cpxDevice))
                .AddGroups(GetPeripheralsEventsGroup(cpxDevice))
                .AddGroups(GetControlPanelPowerEventsGroup(cpxDevice))
                .AddGroups(GetCPX200NBPartitionEventsGroup(cpxDevice))
                .AddGroups(GetCPX200NBEventsOfEmergencyEventsGroup((cpxDevice)))
                .AddGroups(GetControlPanelStatesEventsGroup(cpxDevice))
                .AddGroups(GetCPX200NBCommunicationWithMonitoringCenterEventsGroup(cpxDevice))
                .AddGroups(GetInformationEventsGroup(cpxDevice));
            // Build turns everything collected above into the single result model.
            return groupsBuilder.Build();
        }

        /// <summary>
        /// Puts all monitoring-centre link events in one flat group. Its second argument has no
        /// Resource prefix, so it resolves to a member of this class or its base, not to a resource
        /// string. The third argument gives the group a separate description for the jamming
        /// events.
        /// </summary>
        private List<MonitoringEventGroupModel> GetCPX200NBCommunicationWithMonitoringCenterEventsGroup(
            ICpxDevice device)
        {
            var groupsBuilder = new EventsGroupsBuilder()
                .AddGroup(Resource.CommunicationWithMonitoringCenterEventsGroup,
                    CommunicationWithMonitoringCenterEventsGroupDescription,
                    Resource.JammingCommunicationWithMonitoringCenterEventsGroupDescription)
                .AddEvents(EventsCommunicationWithMonitoringCenter(device));
            return groupsBuilder.Build();
        }

        /// <summary>
        /// Makes one partition group with three subgroups (full arm, stay arm, disarm), each with a
        /// null description and one event per partition. For example, a panel with 4 partitions
        /// gets 3 × 4 = 12 events.
        /// </summary>
        private List<MonitoringEventGroupModel> GetCPX200NBPartitionEventsGroup(ICpxDevice device)
        {
            var groupsBuilder = new EventsGroupsBuilder()
                .AddGroup(Resource.PartitionEventsGroup, Resource.PartitionEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_ARM_FULL, null,
                    EventsPartitionsFullArm(device))
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_ARM_STAY, null,
                    EventsPartitionsArmStay(device))
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_DISARM, null,
                    EventsPartitionsDisarming(device));
            return groupsBuilder.Build();
        }

        /// <summary>
        /// Makes one flat emergency group from the five keypad alarm events followed by the six
        /// output power events, 11 events in all regardless of the device.
        /// </summary>
        private List<MonitoringEventGroupModel> GetCPX200NBEventsOfEmergencyEventsGroup(
            ICpxDevice device)
        {
            var groupsBuilder = new EventsGroupsBuilder()
                .AddGroup(Resource.EventsOfEmergencyEventsGroup,
                    Resource.EventsOfEmergencyEventsGroupDescription)
                .AddEvents(EventsKeypadAlarms(device))
                .AddEvents(EventsAuxOutputs(device));
            return groupsBuilder.Build();
        }

        /// <summary>
        /// Adds four subgroups (lost, returned, tamper, tamper restored), then the flat list from
        /// EventsPeripheralsGroup. The subgroup titles and the flat list's event names go through
        /// the same StripMarks(…, true) call, so both show matching text; a change to one should be
        /// mirrored in the other.
        /// </summary>
        protected override List<MonitoringEventGroupModel> GetPeripheralsEventsGroup(ICpxDevice device)
        {
            var groupsBuilder = new EventsGroupsBuilder()
                .AddGroup(PeripheralsEventsGroupName, PeripheralsEventsGroupDescription)
                .AddSubGroup(Functions.StripMarks(Resource.MonitorEventEvent_PERIPHERAL_LOST, true), null,
                    EventsPheripheralCommunicationLost(device))
                .AddSubGroup(Functions.StripMarks(Resource.MonitorEventEvent_PERIPHERAL_RETURN, true), null,
                    EventsPheripheralCommunicationRestore(device))
                .AddSubGroup(Functions.StripMarks(Resource.MonitorEventEvent_PERIPHERAL_TAMPER, true), null,
                    EventsPeripheralTamperBegin(device))
                .AddSubGroup(Functions.StripMarks(Resource.MonitorEventEvent_PERIPHERAL_TAMPER_RESTORE, true), null,
                    EventsPeripheralTamperRestore(device))
                .AddEvents(EventsPeripheralsGroup(device));
            return groupsBuilder.Build();
        }

        /// <summary>
        /// Returns six peripheral events, each with number 0, so there is one entry per kind of
        /// event rather than one per peripheral. The device argument is not used.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsPeripheralsGroup(ICpxDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel
                {
                    // SMS notification is switched off for every entry in this list.
                    Name = Functions.StripMarks(Resource.MonitorEventEvent_PERIPHERAL_LOST, true),
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PERIPHERAL_LOST, 0),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Functions.StripMarks(Resource.MonitorEventEvent_PERIPHERAL_RETURN, true),
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PERIPHERAL_RETURN, 0),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Functions.StripMarks(Resource.MonitorEventEvent_PERIPHERAL_TAMPER, true),
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PERIPHERAL_TAMPER, 0),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Functions.StripMarks(Resource.MonitorEventEvent_PERIPHERAL_TAMPER_RESTORE, true),
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PERIPHERAL_TAMPER_RESTORE, 0),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Functions.StripMarks(Resource.MonitorEventEvent_PERIPHERAL_POWER_FAILURE, true),
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PERIPHERAL_POWER_FAILURE, 0),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Functions.StripMarks(Resource.MonitorEventEvent_PERIPHERAL_POWER_RESTORE, true),
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PERIPHERAL_POWER_RESTORE, 0),
                    IsSmsNotificationEvent = false
                }
            };

            return eventsList;
        }

        /// <summary>
        /// Returns failure and restore events for three power outputs. Number 0 is the keypad
        /// output, with its own resource names, and numbers 1 and 2 are numbered outputs.
        /// IsSmsNotificationEvent is never set here, so these entries keep the model's default.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsAuxOutputs(ICpxDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel()
                {
                    Name = Resource.MonitorEventEvent_POWER_OUT_FAILURE_KEYPAD,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.POWER_OUT_FAILURE, 0),
                },
                new CpxMonitoringEventModel()
                {
                    Name = Resource.MonitorEventEvent_POWER_OUT_RESTORE_KEYPAD,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.POWER_OUT_RESTORE, 0),
                },
                new CpxMonitoringEventModel()
                {
                    Name = Resource.MonitorEventEvent_POWER_OUT_FAILURE.Replace("{1}", "1"),
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.POWER_OUT_FAILURE, 1),
                },
                new CpxMonitoringEventModel()
                {
                    Name = Resource.MonitorEventEvent_POWER_OUT_RESTORE.Replace("{1}", "1"),
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.POWER_OUT_RESTORE, 1),
                },
                new CpxMonitoringEventModel()
                {
                    Name = Resource.MonitorEventEvent_POWER_OUT_FAILURE.Replace("{1}", "2"),
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.POWER_OUT_FAILURE, 2),
                },
                new CpxMonitoringEventModel()
                {
                    Name = Resource.MonitorEventEvent_POWER_OUT_RESTORE.Replace("{1}", "2"),
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.POWER_OUT_RESTORE, 2),
                }
            };
            return eventsList;
        }

        /// <summary>
        /// Returns four notification events keyed by Notifications codes, plus a service begin/end
        /// pair that both use number 9. All six have SMS notification turned off.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsControlPanelState(ICpxDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__MODEM_RESET,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                        MonitoringEvent.Notifications.MODEM_RESET),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIFO_FAILURE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                        MonitoringEvent.Notifications.FIFO_FAILURE),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIFO_OVERFLOW,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                        MonitoringEvent.Notifications.FIFO_OVERFLOW),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_LOST,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                        MonitoringEvent.Notifications.TIME_LOST),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_SERVICE_BEGIN,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.SERVICE_BEGIN, 9),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_SERVICE_END,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.SERVICE_END, 9),
                    IsSmsNotificationEvent = false
                }
            };
            return eventsList;
        }

        /// <summary>
        /// Returns the four keypad alarm kinds as KEYPAD_ALARM_SETTINGS events, each numbered by a
        /// KeypadAlarmSettings value. The duress entry is an ACCESS_CODE event with number 1. SMS
        /// notification is left at the model default for all five.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsKeypadAlarms(ICpxDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_KEYPAD_ALARM_BURGLARY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.KEYPAD_ALARM_SETTINGS,
                        MonitoringEvent.KeypadAlarmSettings.BURGLARY)
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_KEYPAD_ALARM_FIRE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.KEYPAD_ALARM_SETTINGS,
                        MonitoringEvent.KeypadAlarmSettings.FIRE)
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_KEYPAD_ALARM_FIRE_END,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.KEYPAD_ALARM_SETTINGS,
                        MonitoringEvent.KeypadAlarmSettings.FIRE_END)
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_KEYPAD_ALARM_HELP,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.KEYPAD_ALARM_SETTINGS,
                        MonitoringEvent.KeypadAlarmSettings.HELP)
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_ACCESS_CODE_DURESS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ACCESS_CODE, 1)
                }
            };
            return eventsList;
        }

        /// <summary>
        /// Returns one full-arm ARM event per partition, numbered by partition index. With 4
        /// partitions the numbers are 0, 1, 2, 3. A partition count of zero gives an empty list.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsPartitionsFullArm(ICpxDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();
            // The index is cast to byte, which keeps only its low 8 bits, so the numbers stay
            // distinct only while the partition count is at most 256.
            for (var i = 0; i < device.Counts.Partitions; i++)
                eventsList.Add(new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM_FULL,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ARM, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.ALARM
                });
            return eventsList;
        }

        /// <summary>
        /// Stay arming uses the same ARM event type as full arming, so its numbers are shifted past
        /// the full-arm range. With 4 partitions, stay arm for partitions 0 to 3 gets numbers 4 to
        /// 7, while full arm uses 0 to 3.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsPartitionsArmStay(ICpxDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();
            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                // The sum Partitions + i is cast to byte. The two ARM ranges therefore stay apart
                // only while twice the partition count is at most 256. Beyond that the stay
                // numbers wrap and collide with the full-arm numbers.
                var eventModel = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM_STAY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ARM,
                        (byte)(device.Counts.Partitions + i)),
                    MonitoringGroupType = MonitoringGroupType.ALARM
                };
                // The plain partition index is passed to SetVirtualNumber alongside the shifted
                // event number, so partition 2 of 4 carries 2 here and 6 in its DeviceEvent.
                eventModel.SetVirtualNumber((byte)i);
                eventsList.Add(eventModel);
            }
            return eventsList;
        }

        /// <summary>
        /// Returns one DISARM event per partition, numbered 0 to Partitions − 1. These need no
        /// shift because DISARM is a different event type from ARM.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsPartitionsDisarming(ICpxDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>();
            for (var i = 0; i < device.Counts.Partitions; i++)
                eventsList.Add(new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_DISARM,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.DISARM, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.ALARM
                });
            return eventsList;
        }

        /// <summary>
        /// Returns time update, configuration change and GSM/GPRS watchdog notifications, plus a
        /// jamming begin/end pair. The watchdog entries take their names from StateGeneral
        /// resources but their numbers from Notifications codes. The jamming pair reuses the
        /// SERVICE_BEGIN and SERVICE_END types with States.GSMJamming as the number, so the number
        /// alone separates it from the service pair numbered 9 in EventsControlPanelState.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(
            ICpxDevice device)
        {
            var eventsList = new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                        MonitoringEvent.Notifications.TIME_UPDATE),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                        MonitoringEvent.Notifications.CONFIGURATION_CHANGED),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                        MonitoringEvent.Notifications.GSM_WATCHDOG),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                        MonitoringEvent.Notifications.GPRS_WATCHDOG),
                    IsSmsNotificationEvent = false
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_STATE_BEGIN__States__JAMMING,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.SERVICE_BEGIN,
                        MonitoringEvent.States.GSMJamming)
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_STATE_END__States__JAMMING,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.SERVICE_END,
                        MonitoringEvent.States.GSMJamming)
                }
            };
            return eventsList;
        }
    }
}
