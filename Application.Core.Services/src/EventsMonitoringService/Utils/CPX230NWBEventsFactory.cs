/*
 * Assembles the event groups that can be monitored on one panel model from the device's counts and
 * from fixed event codes. GetEvents casts the device to ICpxDevice, then hands each group list,
 * from the base class or from the overrides here, to an EventsGroupsBuilder, which merges them
 * into one model. Each event pairs a display name from Resource with a MonitoringEventBase made of
 * an event type and a one-byte code. The overrides change which codes and names this model uses,
 * while the per-item lists grow from device.Counts. The methods here keep no fields of their own
 * and write nothing back to the device.
 */
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Resources;

namespace Application.Core.Services.EventsMonitoringService.Utils
{
    /// <summary>
    /// Derives from CPXEventsFactoryBase, which supplies the group getters that GetEvents calls but
    /// this class does not define; the overrides below replace only the lists and titles that
    /// differ for this model.
    /// </summary>
    public class CPX230NWBEventsFactory : CPXEventsFactoryBase
    {
        /// <summary>
        /// OutputsEventsGroupName is not read in this class; as an override, its value replaces the
        /// base's title wherever the base reads it.
        /// </summary>
        protected override string OutputsEventsGroupName => Resource.WiredOutputs;

        protected override string PeripheralsEventsGroupName => Resource.SirensAndKeypadsEventsGroup;

        protected override string PeripheralsEventsGroupDescription => Resource.SirensAndKeypadsEventsGroupDescription;

        public override DeviceType Type => DeviceType.CPX230NWB;

        /// <summary>
        /// Returns null rather than throwing when the device is not an ICpxDevice, so callers must
        /// check the result before using it.
        /// </summary>
        public override MonitoringEventGroupsModel GetEvents(IDevice device)
        {
            var cpx230 = device as ICpxDevice;
            // The as-cast gives null both for a device that doesn't implement ICpxDevice and for a
            // null device, so both cases end here with a null result.
            if (cpx230 == null)
                return null;

            // Each getter receives the same cast device and returns a list of groups; AddGroups
            // takes the whole list, so one getter can contribute more than one group.
            return new EventsGroupsBuilder()
                .AddGroups(GetAlarmFromDetectorsEventsGroup(cpx230))
                .AddGroups(GetDetectorsTamperEventsGroup(cpx230))
                .AddGroups(GetOutputsEventsGroup(cpx230))
                .AddGroups(GetPeripheralsEventsGroup(cpx230))
                .AddGroups(GetControlPanelPowerEventsGroup(cpx230))
                .AddGroups(GetDetectorsStateEventsGroup(cpx230))
                .AddGroups(GetPartitionEventsGroup(cpx230))
                .AddGroups(GetEventsOfEmergencyEventsGroup(cpx230))
                .AddGroups(GetControlPanelStatesEventsGroup(cpx230))
                .AddGroups(GetCPX230NBCommunicationWithMonitoringCenterEventsGroup(cpx230))
                .AddGroups(GetInformationEventsGroup(cpx230))
                .Build();
        }

        /// <summary>
        /// Builds the single communication group from its title, the base's description and a
        /// second description for jamming, then fills it from
        /// EventsCommunicationWithMonitoringCenter, which this class overrides; no device count is
        /// used.
        /// </summary>
        private List<MonitoringEventGroupModel> GetCPX230NBCommunicationWithMonitoringCenterEventsGroup(ICpxDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.CommunicationWithMonitoringCenterEventsGroup, CommunicationWithMonitoringCenterEventsGroupDescription, Resource.JammingCommunicationWithMonitoringCenterEventsGroupDescription)
                .AddEvents(EventsCommunicationWithMonitoringCenter(device))
                .Build();
        }

        /// <summary>
        /// Event codes are not unique on their own, because the type tells entries apart. For
        /// example, 0x09 appears three times: FIFO failure under InformationGroupEvents, service
        /// begin under InformationGroupRestoreEvents and service end under
        /// InformationGroupStateEndEvents. A begin/end pair is therefore the same code under two
        /// types. Every entry here sets IsSmsNotificationEvent to false.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsControlPanelState(ICpxDevice device)
        {
            return new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_NOTIFICATION__Notifications__MODEM_RESET, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupEvents, 0x03), IsSmsNotificationEvent = false },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIFO_FAILURE, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupEvents, 0x09), IsSmsNotificationEvent = false },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIFO_OVERFLOW, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupEvents, 0x0A), IsSmsNotificationEvent = false },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_LOST, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupEvents, 0x12), IsSmsNotificationEvent = false },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_SERVICE_BEGIN, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupRestoreEvents, 0x09), IsSmsNotificationEvent = false },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_SERVICE_END, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupStateEndEvents, 0x09), IsSmsNotificationEvent = false }
            };
        }

        /// <summary>
        /// Lists fixed power-output events rather than looping over a count. Code 0x00 is the
        /// keypad output, and codes 0x01 and 0x02 are the numbered outputs, each with a failure and
        /// a restore entry under the matching types. These entries leave IsSmsNotificationEvent
        /// unset.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsAuxOutputs(ICpxDevice device)
        {
            return new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel { Name = Resource.MonitorEventEvent_POWER_OUT_FAILURE_KEYPAD, DeviceEvent = new MonitoringEventBase(MonitoringEventType.ControlPanelPowerFailureEvents, 0x00) },
                new CpxMonitoringEventModel { Name = Resource.MonitorEventEvent_POWER_OUT_RESTORE_KEYPAD, DeviceEvent = new MonitoringEventBase(MonitoringEventType.ControlPanelPowerRestoreEvents, 0x00) },

                new CpxMonitoringEventModel { Name = Resource.MonitorEventEvent_POWER_OUT_FAILURE.Replace("{1}", "1"), DeviceEvent = new MonitoringEventBase(MonitoringEventType.ControlPanelPowerFailureEvents, 0x01) },
                new CpxMonitoringEventModel { Name = Resource.MonitorEventEvent_POWER_OUT_RESTORE.Replace("{1}", "1"), DeviceEvent = new MonitoringEventBase(MonitoringEventType.ControlPanelPowerRestoreEvents, 0x01) },

                new CpxMonitoringEventModel { Name = Resource.MonitorEventEvent_POWER_OUT_FAILURE.Replace("{1}", "2"), DeviceEvent = new MonitoringEventBase(MonitoringEventType.ControlPanelPowerFailureEvents, 0x02) },
                new CpxMonitoringEventModel { Name = Resource.MonitorEventEvent_POWER_OUT_RESTORE.Replace("{1}", "2"), DeviceEvent = new MonitoringEventBase(MonitoringEventType.ControlPanelPowerRestoreEvents, 0x02) },
            };
        }

        /// <summary>
        /// Produces one group with a subgroup per peripheral condition, each filled from a helper,
        /// then appends the flat list from EventsPeripheralsGroup. The siren on and off subgroups
        /// depend on device.Counts; the others come from the EventsPeripheral and EventsPheripheral
        /// helpers.
        /// </summary>
        protected override List<MonitoringEventGroupModel> GetPeripheralsEventsGroup(ICpxDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(PeripheralsEventsGroupName, PeripheralsEventsGroupDescription)
                .AddSubGroup(Resource.WirelessOutputsActivatedGroupDescription, null, EventsSirensOn(device))
                .AddSubGroup(Resource.WirelessOutputsDeactivatedGroupDescription, null, EventsSirensOff(device))
                .AddSubGroup(Resource.MonitoringEventPeripheralCommunicationLost, null, EventsPheripheralCommunicationLost(device))
                .AddSubGroup(Resource.MonitoringEventPeripheralCommunicationReturn, null, EventsPheripheralCommunicationRestore(device))
                .AddSubGroup(Resource.MonitoringEventPeripheralTamperBegin, null, EventsPeripheralTamperBegin(device))
                .AddSubGroup(Resource.MonitoringEventPeripheralTamperRestore, null, EventsPeripheralTamperRestore(device))
                .AddSubGroup(Resource.MonitoringEventPeripheralPowerFailure, null, EventsPeripheralPowerFailure(device))
                .AddSubGroup(Resource.MonitoringEventPeripheralPowerRestore, null, EventsPeripheralPowerRestore(device))
                .AddSubGroup(Resource.WirelessOutputsBatteryLowGroupDescription, null, EventsPeripheralLowPowerBegin(device))
                .AddSubGroup(Resource.WirelessOutputsBatteryRestoreGroupDescription, null, EventsPeripheralLowPowerEnd(device))
                .AddEvents(EventsPeripheralsGroup(device))
                .Build();                
        }

        /// <summary>
        /// Power failure and restore pass null as the third argument and false as the last. The
        /// low-power pair below also passes null for the controller label and true as the last
        /// argument, so only the siren label reaches EventsPheripherals for those.
        /// </summary>
        private List<MonitoringEventModelBase> EventsPeripheralPowerFailure(ICpxDevice device)
        {
            return EventsPheripherals(device, MonitoringEventType.PeripheralPowerFailureEvents, null, Resource.MonitorEventEvent_CONTROLLER_POWER_FAILURE, Resource.MonitorEventEvent_SIREN_POWER_FAILURE, false);
        }

        private List<MonitoringEventModelBase> EventsPeripheralPowerRestore(ICpxDevice device)
        {
            return EventsPheripherals(device, MonitoringEventType.PeripheralPowerRestoreEvents, null, Resource.MonitorEventEvent_CONTROLLER_POWER_RESTORE, Resource.MonitorEventEvent_SIREN_POWER_RESTORE, false);
        }

        private List<MonitoringEventModelBase> EventsPeripheralLowPowerBegin(ICpxDevice device)
        {
            return EventsPheripherals(device, MonitoringEventType.PeripheralLowPowerBegin, null, null, Resource.MonitorEventEvent_SIREN_LOW_POWER_BEGIN, true);
        }

        private List<MonitoringEventModelBase> EventsPeripheralLowPowerEnd(ICpxDevice device)
        {
            return EventsPheripherals(device, MonitoringEventType.PeripheralLowPowerEnd, null, null, Resource.MonitorEventEvent_SIREN_LOW_POWER_END, true);
        }

        /// <summary>
        /// Gives one code-0x00 entry per peripheral condition, each under the same event type as
        /// the matching subgroup. Names reuse the subgroup titles, and SMS notification is turned
        /// off for all of them.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsPeripheralsGroup(ICpxDevice device)
        {
            return new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel
                {
                    Name =  Resource.MonitoringEventPeripheralCommunicationLost,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PeripheralLostEvents, 0x00),
                    IsSmsNotificationEvent = false
                },

                new CpxMonitoringEventModel
                {
                    Name =  Resource.MonitoringEventPeripheralCommunicationReturn,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PeripheralReturnEvents, 0x00),
                    IsSmsNotificationEvent = false
                },

                new CpxMonitoringEventModel
                {
                    Name =  Resource.MonitoringEventPeripheralTamperBegin,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PeripheralTamperBeginEvents, 0x00),
                    IsSmsNotificationEvent = false
                },

                new CpxMonitoringEventModel
                {
                    Name =  Resource.MonitoringEventPeripheralTamperRestore,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PeripheralTamperRestoreEvents, 0x00),
                    IsSmsNotificationEvent = false
                },

                new CpxMonitoringEventModel
                {
                    Name =  Resource.MonitoringEventPeripheralPowerFailure,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PeripheralPowerFailureEvents, 0x00),
                    IsSmsNotificationEvent = false
                },

                new CpxMonitoringEventModel
                {
                    Name =  Resource.MonitoringEventPeripheralPowerRestore,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PeripheralPowerRestoreEvents, 0x00),
                    IsSmsNotificationEvent = false
                },

                new CpxMonitoringEventModel
                {
                    Name =  Resource.WirelessOutputsBatteryLowGroupDescription,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PeripheralLowPowerBegin, 0x00),
                    IsSmsNotificationEvent = false
                },

                new CpxMonitoringEventModel
                {
                    Name =  Resource.WirelessOutputsBatteryRestoreGroupDescription,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PeripheralLowPowerEnd, 0x00),
                    IsSmsNotificationEvent = false
                }
            };
        }

        /// <summary>
        /// Wireless outputs are numbered after the wired ones. With 2 wired and 3 wireless outputs,
        /// the loop yields codes 3, 4 and 5, all named with the same siren label. No wireless
        /// outputs gives an empty list.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsSirensOn(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.WirelessOutputs; i++)
            {
                var wirelessOutputNumber = i + 1;
                // The byte cast keeps only the low eight bits of the sum, so codes match output
                // numbers only while wired plus wireless stays within a byte.
                var outputsCount = device.Counts.WiredOutputs + wirelessOutputNumber;

                result.Add(new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_SIREN_ON,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ControlPanelOutputOnEvents, (byte)outputsCount)
                });
            }

            return result;
        }

        /// <summary>
        /// Mirrors EventsSirensOn with the same numbering and the off type, so the on and off
        /// entries for one output share a code; any change to the numbering must be made in both
        /// methods.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsSirensOff(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.WirelessOutputs; i++)
            {
                var wirelessOutputNumber = i + 1;
                var outputsCount = device.Counts.WiredOutputs + wirelessOutputNumber;

                result.Add(new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_SIREN_OFF,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ControlPanelOutputOffEvents, (byte)outputsCount)
                });
            }

            return result;
        }

        /// <summary>
        /// Keypad alarm kinds are told apart only by their code under KeypadAlarmEvent, and those
        /// codes are not contiguous, so each is listed by hand. The duress entry uses
        /// PartitionControlEvent instead, yet still belongs to this list.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsKeypadAlarms(ICpxDevice device)
        {
            return new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_KEYPAD_ALARM_BURGLARY, DeviceEvent = new MonitoringEventBase(MonitoringEventType.KeypadAlarmEvent, 0x1E) },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_KEYPAD_ALARM_FIRE, DeviceEvent = new MonitoringEventBase(MonitoringEventType.KeypadAlarmEvent, 0x0A) },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_KEYPAD_ALARM_FIRE_END, DeviceEvent = new MonitoringEventBase(MonitoringEventType.KeypadAlarmEvent, 0x28) },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_KEYPAD_ALARM_HELP, DeviceEvent = new MonitoringEventBase(MonitoringEventType.KeypadAlarmEvent, 0x14) },

                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_ACCESS_CODE_DURESS, DeviceEvent = new MonitoringEventBase(MonitoringEventType.PartitionControlEvent, 0x01) }
            };
        }

        /// <summary>
        /// Full, stay and night arming all use PartitionArmFullEvents and are separated into code
        /// blocks of size device.Counts.Partitions. With 4 partitions, full arming takes 0–3, stay
        /// 4–7 and night 8–11. Full arming keeps the partition index as its code, so it sets no
        /// virtual number.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsPartitionsFullArm(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                var model = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM_FULL,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PartitionArmFullEvents, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.PartitionControlEvents
                };
                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Codes are shifted by one block of partitions, so SetVirtualNumber is given the
        /// zero-based partition index i rather than the shifted code. With 4 partitions, the entry
        /// with code 5 gets 1.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsPartitionsArmStay(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                var model = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM_STAY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PartitionArmFullEvents, (byte)(device.Counts.Partitions + i)),
                    MonitoringGroupType = MonitoringGroupType.PartitionControlEvents
                };

                model.SetVirtualNumber((byte)i);
                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Works like stay arming but is shifted by two blocks, using code 2 × Partitions + i with
        /// virtual number i. For example, partition index 1 of 4 gets code 9. The byte cast keeps
        /// the low eight bits, so all three blocks must fit in a byte for codes to stay distinct.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsPartitionsArmSleep(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                var model = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM_NIGHT,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PartitionArmFullEvents, (byte)(2 * device.Counts.Partitions + i)),
                    MonitoringGroupType = MonitoringGroupType.PartitionControlEvents
                };

                model.SetVirtualNumber((byte)i);
                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Disarming has its own event type, so its codes restart at 0 and need no offset or
        /// virtual number.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsPartitionsDisarming(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                var model = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_DISARM,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PartitionDisarmEvents, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.PartitionControlEvents
                };
                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// The information-type entries keep SMS notification off. The jamming begin and end pair
        /// shares code 0x08 under the restore and state-end types and leaves the SMS flag at the
        /// model's default. Codes here (0x01, 0x04, 0x06, 0x07) differ from those used in
        /// EventsControlPanelState under the same InformationGroupEvents type (0x03, 0x09, 0x0A,
        /// 0x12).
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(ICpxDevice device)
        {
            return new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupEvents, 0x01), IsSmsNotificationEvent = false },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupEvents, 0x04), IsSmsNotificationEvent = false },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupEvents, 0x06), IsSmsNotificationEvent = false },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupEvents, 0x07), IsSmsNotificationEvent = false },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_STATE_BEGIN__States__JAMMING, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupRestoreEvents, 0x08) },
                new CpxMonitoringEventModel { Name =  Resource.MonitorEventEvent_STATE_END__States__JAMMING, DeviceEvent = new MonitoringEventBase(MonitoringEventType.InformationGroupStateEndEvents, 0x08) },
            };
        }
    }
}
