using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Resources;
using Application.Core.Jallanor.Domain.Events.Types;
using System.Collections.Generic;

namespace Application.Core.Services.EventsMonitoringService.Utils
{
    public class CPX300WEventsFactory : CPXEventsFactoryBase
    {
        /// <summary>
        /// Overridden so the emergency group gets description text specific to this model instead
        /// of the base wording.
        /// </summary>
        protected override string EventsOfEmergencyEventsGroupDescription
        {
            get
            {
                return Resource.EventsOfEmergencyEventsGroupDescription300W;
            }
        }

        /// <summary>
        /// Overridden so the information group gets description text specific to this model.
        /// </summary>
        protected override string InformationEventsGroupDescription
        {
            get
            {
                return Resource.InformationEventsGroupDescription300W;
            }
        }

        /// <summary>
        /// Selects which panel model this factory serves; the event tables below apply to that
        /// model only.
        /// </summary>
        public override DeviceType Type
        {
            get
            {
                return DeviceType.CPX300W;
            }
        }

        public override MonitoringEventGroupsModel GetEvents(IDevice device)
        {
            // Counts is read before the type check, so a null device throws here rather than
            // returning null.
            var counts = device.Counts;
            List<ICollection<CpxMonitoringEventModel>> partitionsConditions = new List<ICollection<CpxMonitoringEventModel>>();
            for (int i = 0; i < counts.Partitions; i++)
            {
                partitionsConditions.Add(new List<CpxMonitoringEventModel>());

            }
            List<ICollection<CpxMonitoringEventModel>> wiredOutputsConditions = new List<ICollection<CpxMonitoringEventModel>>();
            for (int i = 0; i < counts.WiredOutputs; i++)
            {
                wiredOutputsConditions.Add(new List<CpxMonitoringEventModel>());
            }
            List<ICollection<CpxMonitoringEventModel>> zoneConditions = new List<ICollection<CpxMonitoringEventModel>>();
            for (int i = 0; i < counts.Zones; i++)
            {
                zoneConditions.Add(new List<CpxMonitoringEventModel>());
            }

            // A device that is not an ICpxDevice gets null rather than an empty group list, so
            // callers must handle null.
            if (!(device is ICpxDevice cpxDevice))
                return null;
            // Groups are added to the builder in this order; the peripherals group is not part of
            // this chain.
            return new EventsGroupsBuilder()
                 .AddGroups(GetAlarmFromDetectorsEventsGroup(cpxDevice))
                 .AddGroups(GetDetectorsTamperEventsGroup(cpxDevice))
                 .AddGroups(GetOutputsEventsGroup(cpxDevice))
                 .AddGroups(GetControlPanelPowerEventsGroup(cpxDevice))
                 .AddGroups(GetDetectorsStateEventsGroup(cpxDevice))
                 .AddGroups(GetPartitionEventsGroup(cpxDevice))
                 .AddGroups(GetEventsOfEmergencyEventsGroup(cpxDevice))
                 .AddGroups(GetControlPanelStatesEventsGroup(cpxDevice))
                 .AddGroups(GetCommunicationWithMonitoringCenterEventsGroup(cpxDevice))
                 .AddGroups(GetInformationEventsGroup(cpxDevice))
                 .Build();
        }

        /// <summary>
        /// The wired list is extended in place, so the result holds wired outputs first, then
        /// wireless.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsOutputsOn(ICpxDevice device)
        {
            var list = EventsWiredOutputsOn(device);
            list.AddRange(EventsWirelessOutputsOn(device));
            return list;
        }

        /// <summary>
        /// Same ordering as for outputs on: wired first, then wireless, in the wired list instance.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsOutputsOff(ICpxDevice device)
        {
            var list = EventsWiredOutputsOff(device);
            list.AddRange(EventsWirelessOutputsOff(device));
            return list;
        }

        /// <summary>
        /// This model reports no peripheral events, so the group list is built empty.
        /// </summary>
        protected override List<MonitoringEventGroupModel> GetPeripheralsEventsGroup(ICpxDevice device)
        {
            return new EventsGroupsBuilder().Build();
        }

        /// <summary>
        /// Keypad alarms, auxiliary outputs and keyswitch alarms share one emergency group under
        /// this model's own description.
        /// </summary>
        protected override List<MonitoringEventGroupModel> GetEventsOfEmergencyEventsGroup(ICpxDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.EventsOfEmergencyEventsGroup, EventsOfEmergencyEventsGroupDescription)
                .AddEvents(EventsKeypadAlarms(device))
                .AddEvents(EventsAuxOutputs(device))
                .AddEvents(EventsKeyswitchAlarms(device))
                .Build();
        }

        /// <summary>
        /// Only NOTIFICATION codes 0x00 and 0x05 are listed as information; the other NOTIFICATION
        /// codes of this model are listed under monitoring-centre communication.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsInformation(ICpxDevice device)
        {
            var list = new List<MonitoringEventModelBase>
            {
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__STARTUP,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, (byte)0x00),
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "NOTIFICATION",
                        Detail = "STARTUP"
                    }
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, (byte)0x05),
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "NOTIFICATION",
                        Detail = "CLIP"
                    }
                }
            };
            return list;
        }

        /// <summary>
        /// One SMS entry per zone, keyed by ZONE_INPUT_POWER_FAILURE with the 1-based zone number
        /// as the device code.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsDetectorsBatteryFailureSms(ICpxDevice device)
        {
            var list = new List<MonitoringEventModelBase>{
                new CpxMonitoringEventModel
                {
                    // This leading entry uses code 0x01 with no smart-home mapping; the loop entry
                    // for zone 1 carries the same code.
                    Name = Resource.MonitorEventEvent_INPUT_POWER_FAILURE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_INPUT_POWER_FAILURE, (byte)0x01),
                    MonitoringGroupType = MonitoringGroupType.SMS,
                    IsMonitoringEvent = false
                }
            };
            // With zero zones only the leading entry is returned.
            for (var zone = 0; zone < device.Counts.Zones; zone++)
            {
                list.Add(new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_POWER_FAILURE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_INPUT_POWER_FAILURE, (byte)(zone + 1)),
                    MonitoringGroupType = MonitoringGroupType.SMS,
                    IsMonitoringEvent = false,
                    IsSmsNotificationEvent = false,
                    SmartHomeZoneEvent = new ZoneEvent()
                    {
                        Name = "BATTERY_FAILURE",
                        Detail = $"{zone + 1}"
                    },
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "INPUT_POWER_FAILURE",
                        Detail = $"{zone + 1}"
                    }
                });
            }
            return list;
        }

        /// <summary>
        /// The detail strings sent to the smart-home side are written out in full here and need not
        /// match the resource names, e.g. TIME_UPDATE maps to "TIME_UPDATE_OLD" and
        /// CONFIGURATION_CHANGED to "CONFIG_CHANGED".
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(ICpxDevice device)
        {
            var list = new List<MonitoringEventModelBase>{
                new CpxMonitoringEventModel
                {
                    // NOTIFICATION codes 0x01, 0x04, 0x06, 0x07, 0x1A and 0x1B belong to this
                    // group; 0x00 and 0x05 are listed under information.
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, (byte)0x01),
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "NOTIFICATION",
                        Detail = "TIME_UPDATE_OLD"
                    }
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, (byte)0x04),
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "NOTIFICATION",
                        Detail = "CONFIG_CHANGED"
                    }
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, (byte)0x06)
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, (byte)0x07),
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "NOTIFICATION",
                        Detail = "CELLULAR_WATCHDOG"
                    }
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventState__StateGeneral__ETH_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, (byte)0x1A),
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "NOTIFICATION",
                        Detail = "ETH_WATCHDOG"
                    }
                },
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventState__StateGeneral__WIFI_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, (byte)0x1B),
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "NOTIFICATION",
                        Detail = "WIFI_WATCHDOG"
                    }
                },
                new CpxMonitoringEventModel 
                {
                    Name = Resource.MonitorEventEvent_STATE_BEGIN__States__JAMMING,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_BEGIN, (byte)0x08),
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "STATE_BEGIN",
                        Detail = "JAMMING"
                    }
                },
                new CpxMonitoringEventModel 
                {
                    Name = Resource.MonitorEventEvent_STATE_END__States__JAMMING,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_END, (byte)0x08),
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "STATE_END",
                        Detail = "JAMMING"
                    }
                }
            };
            return list;
        }

        /// <summary>
        /// Same per-zone layout as battery failure: a leading entry with code 0x01, then code zone
        /// + 1 for each zone.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsDetectorsBatteryRestoreSms(ICpxDevice device)
        {
            var list = new List<MonitoringEventModelBase>{
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_POWER_RESTORE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_INPUT_POWER_RESTORE, (byte)0x01),
                    MonitoringGroupType = MonitoringGroupType.SMS,
                    IsMonitoringEvent = false
                }
            };
            // Zone index 0 gives code 0x01 and detail "1"; with zero zones only the leading entry
            // remains.
            for (var zone = 0; zone < device.Counts.Zones; zone++)
            {
                list.Add(new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_POWER_RESTORE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_INPUT_POWER_RESTORE, (byte)(zone + 1)),
                    MonitoringGroupType = MonitoringGroupType.SMS,
                    IsMonitoringEvent = false,
                    IsSmsNotificationEvent = false,
                    SmartHomeZoneEvent = new ZoneEvent()
                    {
                        Name = "BATTERY_RESTORE",
                        Detail = $"{zone + 1}"
                    },
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "INPUT_POWER_RESTORE",
                        Detail = $"{zone + 1}"
                    }
                });
            }
            return list;
        }

        /// <summary>
        /// Same per-zone layout, keyed by ZONE_INPUT_COMMUNICATION_LOST; the zone-side name is
        /// COMMUNICATION_LOST while the panel-side name is INPUT_LOST.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsDetectorsCommunicationLostSms(ICpxDevice device)
        {
            var list = new List<MonitoringEventModelBase>{
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_LOST,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_INPUT_COMMUNICATION_LOST, (byte)0x01),
                    MonitoringGroupType = MonitoringGroupType.SMS,
                    IsMonitoringEvent = false
                }
            };
            // Zone index 0 gives code 0x01 and detail "1"; with zero zones only the leading entry
            // remains.
            for (var zone = 0; zone < device.Counts.Zones; zone++)
            {
                list.Add(new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_LOST,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_INPUT_COMMUNICATION_LOST, (byte)(zone + 1)),
                    MonitoringGroupType = MonitoringGroupType.SMS,
                    IsMonitoringEvent = false,
                    IsSmsNotificationEvent = false,
                    SmartHomeZoneEvent = new ZoneEvent()
                    {
                        Name = "COMMUNICATION_LOST",
                        Detail = $"{zone + 1}"
                    },
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "INPUT_LOST",
                        Detail = $"{zone + 1}"
                    }
                });
            }
            return list;
        }

        /// <summary>
        /// Same per-zone layout, keyed by ZONE_INPUT_COMMUNICATION_RESTORE; the zone-side name is
        /// COMMUNICATION_RESTORE while the panel-side name is INPUT_RESTORE.
        /// </summary>
        protected override List<MonitoringEventModelBase> EventsDetectorsCommunicationRestoreSms(ICpxDevice device)
        {
            var list = new List<MonitoringEventModelBase>{
                new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_RESTORE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_INPUT_COMMUNICATION_RESTORE, (byte)0x01),
                    MonitoringGroupType = MonitoringGroupType.SMS,
                    IsMonitoringEvent = false
                }
            };
            // Zone index 0 gives code 0x01 and detail "1"; with zero zones only the leading entry
            // remains.
            for (var zone = 0; zone < device.Counts.Zones; zone++)
            {
                list.Add(new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_RESTORE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_INPUT_COMMUNICATION_RESTORE, (byte)(zone + 1)),
                    MonitoringGroupType = MonitoringGroupType.SMS,
                    IsMonitoringEvent = false,
                    IsSmsNotificationEvent = false,
                    SmartHomeZoneEvent = new ZoneEvent()
                    {
                        Name = "COMMUNICATION_RESTORE",
                        Detail = $"{zone + 1}"
                    },
                    SmartHomeCpxEvent = new CpxEvent()
                    {
                        Name = "INPUT_RESTORE",
                        Detail = $"{zone + 1}"
                    }
                });
            }
            return list;
        }
    }
}
