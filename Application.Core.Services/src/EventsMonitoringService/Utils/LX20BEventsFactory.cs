using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Resources;
using System.Collections.Generic;

namespace Application.Core.Services.EventsMonitoringService.Utils
{
    /// <summary>
    /// Класс <see cref="LX20BEventsFactory"/> представляет фабрику по созданию групп событий c раздельным фильтром для постановки/снятия LX20B.
    /// </summary>
    public class LX20BEventsFactory : IEventsFactory
    {
        /// <summary>
        /// Group names and descriptions are virtual, so a derived factory can change the resource
        /// text without rebuilding the event lists.
        /// </summary>
        protected virtual string InputsOnOffGroupDescription => Resource.EventsGroupDescription_OnOff_Lock_Tamper;
        protected virtual string OutputsEventsGroupName => Resource.OutputsEventsGroup;
        protected virtual string OutputsEventsGroupDescription => Resource.OutputsTransmitterEventsGroupDescription;
        protected virtual string TransmitterPowerEventsGroupName => Resource.TransmitterPowerEventsGroup;
        protected virtual string TransmitterPowerEventsGroupDescription => Resource.TransmitterPowerAndBatteryEventsGroupDescription;

        protected virtual string PartitionEventsGroupDescription => Resource.PartitionEventsGroupDescription;
        protected virtual string PhoneLineEventsGroupDescription => Resource.PhoneLineEventsGroupDescription;
        protected virtual string TransmitterStatesEventsGroupDescription => Resource.TransmitterStatesGroupDescription;
        protected virtual string CommunicationWithMonitoringCenterEventsGroupDescription => Resource.CommunicationWithMonitoringCenterEventsGroupDescription;
        protected virtual string InformationEventsGroupDescription => Resource.TransmitterInformationEventsGroupDescription;

        /// <summary>
        /// Тип устройства.
        /// </summary>
        public virtual DeviceType Type => DeviceType.LX20B;

        /// <summary>
        /// Получить список групп событий.
        /// </summary>
        /// <param name="device">Экземпляр устройства.</param>
        /// <returns>Список групп событий.</returns>
        public MonitoringEventGroupsModel GetEvents(IDevice device)
        {
            // A device that is not an ITransmitterDevice gets null, not an empty model, so callers
            // must check the result before using it.
            if (!(device is ITransmitterDevice transmitterDevice)) return null;

            // Each helper builds its part with its own builder. The parts are merged here in a
            // fixed sequence: inputs, outputs, power, partitions, phone line, states,
            // monitoring-centre link, information. Reordering these calls changes the order in
            // which the groups reach the final builder.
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

        /// <summary>
        /// Получить группу событий "Линия телефонная".
        /// </summary>
        /// <param name="transmitterDevice">Устройство.</param>
        /// <returns>Группа событий.</returns>
        private ICollection<MonitoringEventGroupModel> GetPhoneLineEventsGroup(ITransmitterDevice transmitterDevice)
        {
            // This helper is private, so a derived factory can change phone line content only
            // through the virtual EventsPhoneLine. The group name itself stays fixed.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.PhoneLine, PhoneLineEventsGroupDescription)
                .AddEvents(EventsPhoneLine(transmitterDevice))
                .Build();
        }

        /// <summary>
        /// Получить список кодов событий.
        /// </summary>
        /// <param name="transmitterDevice">Устройство.</param>
        /// <returns>Список кодов событий.</returns>
        protected virtual List<MonitoringEventModelBase> EventsPhoneLine(ITransmitterDevice transmitterDevice)
        {
            // Timer item 1 is off-hook and timer item 2 is off-hook idle. Each has a timeout entry
            // and an update entry with the same code.
            return new List<MonitoringEventModelBase>
            {
                new TransmitterMonitoringEventModel
                {
                    // Phone line is failure item 2. Elsewhere in this class power uses 0, battery
                    // 1 and the SIM cards 4 and 5. The begin and end events of one item share a
                    // code, and codes never repeat between items.
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__PHONE_LINE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureEnd, 2)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__PHONE_LINE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureBegin, 2)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerTimeout, 1)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerUpdate, 1)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK_IDLE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerTimeout, 2)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK_IDLE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerUpdate, 2)
                }
            };
        }

        /// <summary>
        /// Получить группу событий "Связь с ПЦО".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Группа событий.</returns>
        protected List<MonitoringEventGroupModel> GetCommunicationWithMonitoringCenterEventsGroup(ITransmitterDevice device)
        {
            // Unlike most groups here, the link group passes a second description, the watchdog
            // one, to AddGroup.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.CommunicationWithMonitoringCenterEventsGroup, CommunicationWithMonitoringCenterEventsGroupDescription, Resource.WatchdogCommunicationWithMonitoringCenterEventsGroupDescription)
                .AddEvents(EventsCommunicationWithMonitoringCenter(device))
                .Build();
        }

        /// <summary>
        /// Получить список событий.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected virtual List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(ITransmitterDevice device)
        {
            // Bearer codes are 0 cellular network, 1 GPRS, 2 server and 3 SMS, then skip to 7, 8
            // and 9 for 2G, 3G and 4G. Lost and restore of one bearer share a code. Jamming uses
            // state code 8 and service mode uses state code 9, so state codes also must not repeat
            // across groups. Facility lock and unlock with code 0 are the SMS limit.
            return new List<MonitoringEventModelBase>
            {
                new TransmitterMonitoringEventModel
                {
                    // Notification codes in this class are 0 startup, 1 time update, 3 modem
                    // reset, 4 configuration changed, 5 CLIP, 6 and 7 the GSM and GPRS watchdogs,
                    // 15 to 17 configuration and firmware, and 22 and 23 SIM switching. They are
                    // spread over three lists and not in numeric order, so a new notification must
                    // be checked against all of them. The watchdog entries take their names from
                    // state resources but are still Notification events.
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 1),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGE_START,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 15),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 4),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_UPGRADE_START,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 16),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_CHANGED,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 17),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 6),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 7),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_STATE_BEGIN__States__JAMMING,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.StateBegin, 8),
                    IsStatusEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_STATE_END__States__JAMMING,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.StateEnd, 8),
                    IsStatusEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FACILITY_LOCK__Locks__SMSLIMIT,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FacilityLock, 0)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FACILITY_UNLOCK__Locks__SMSLIMIT,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FacilityUnlock, 0)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__RS232_TEST,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerTimeout, 0)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__RS232_TEST,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.TimerUpdate, 0)
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__CELLULAR_NETWORK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 0),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__CELLULAR_NETWORK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestore, 0),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__GPRS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 1),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__GPRS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestore, 1),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__SERVER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 2),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__SERVER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestore, 2),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__SMS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 3),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__SMS,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestore, 3),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__2G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 7),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__2G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestore, 7),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__3G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 8),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__3G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestore, 8),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__4G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerLost, 9),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__4G,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.BearerRestore, 9),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                }
            };
        }

        /// <summary>
        /// Получить группу событий "Информация".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Группа событий.</returns>
        protected List<MonitoringEventGroupModel> GetInformationEventsGroup(ITransmitterDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.InformationEventsGroup, InformationEventsGroupDescription)
                .AddEvents(EventsInformation(device))
                .Build();
        }

        /// <summary>
        /// Получить список событий.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected virtual List<MonitoringEventModelBase> EventsInformation(ITransmitterDevice device)
        {
            return new List<MonitoringEventModelBase>
            {
                new TransmitterMonitoringEventModel
                {
                    // Startup and CLIP are the only information events. Their codes 0 and 5 come
                    // from the same notification code range as the link and state groups.
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__STARTUP,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 0),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 5),
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                }
            };
        }

        /// <summary>
        /// Получить группу событий "Входы".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Группа событий.</returns>
        protected List<MonitoringEventGroupModel> GetInputsEventsGroup(ITransmitterDevice device)
        {
            // Each zone appears once in each of six subgroups, so Zones = 3 gives 18 input events,
            // three per subgroup. Arming and disarming stay separate subgroups, as do lock/unlock
            // and tamper begin/end.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.Inputs, InputsOnOffGroupDescription, Resource.EventsGroupDescription_OnOff, Resource.EventsGroupDescription_OnOff_Tamper)
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_ON_GroupDescription, null, EventsInputsArm(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_OFF_GroupDescription, null, EventsInputsDisarm(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_LOCK, null, EventsInputsLock(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_UNLOCK, null, EventsInputsUnlock(device))
                .AddSubGroup(Resource.MonitorEventEvent_WIRED_INPUT_TAMPER, null, EventsInputsTamperBegin(device))
                .AddSubGroup(Resource.MonitorEventEvent_WIRED_INPUT_TAMPER_END, null, EventsInputsTamperRestore(device))
                .Build();
        }

        /// <summary>
        /// Получить список событий "Постановка на охрану входа".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected List<MonitoringEventModelBase> EventsInputsArm(ITransmitterDevice device)
        {
            // This method is not virtual, so a derived factory inherits this per-zone list
            // unchanged. The same holds for the other per-channel methods.
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();

            // Input numbers are 1-based: with Zones = 4 the events carry 1, 2, 3 and 4. A count of
            // 0 gives an empty list, and the subgroup is still added with no events.
            for (int i = 0; i < device.Counts.Zones; i++)
            {
                // Arm and disarm entries set IsSkipInitialStateEvent. Lock, unlock and tamper
                // entries do not, and clear IsStatusEvent instead.
                TransmitterMonitoringEventModel eventModel = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_ON,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Arm, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsSkipInitialStateEvent = true
                };

                events.Add(eventModel);
            }

            return events;
        }

        /// <summary>
        /// Получить список событий "Снятие с охраны входа".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected List<MonitoringEventModelBase> EventsInputsDisarm(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();

            // This loop must cover the same zone range as EventsInputsArm, so that every zone gets
            // the full set of six input events.
            for (int i = 0; i < device.Counts.Zones; i++)
            {
                TransmitterMonitoringEventModel eventModel = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_OFF,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Disarm, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsSkipInitialStateEvent = true
                };

                events.Add(eventModel);
            }

            return events;
        }

        /// <summary>
        /// Получить список событий "Блокировка входа".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected List<MonitoringEventModelBase> EventsInputsLock(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();

            for (int i = 0; i < device.Counts.Zones; i++)
            {
                // Lock and unlock entries clear both IsStatusEvent and IsSmsNotificationEvent.
                // Tamper entries clear only IsStatusEvent and leave the SMS flag at its default.
                TransmitterMonitoringEventModel eventModel = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_LOCK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZoneLock, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = false,
                    IsSmsNotificationEvent = false
                };

                events.Add(eventModel);
            }

            return events;
        }

        /// <summary>
        /// Получить список событий "Разблокировка входа".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected List<MonitoringEventModelBase> EventsInputsUnlock(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();

            for (int i = 0; i < device.Counts.Zones; i++)
            {
                TransmitterMonitoringEventModel eventModel = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_UNLOCK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZoneUnlock, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                };

                events.Add(eventModel);
            }

            return events;
        }

        /// <summary>
        /// Получить список событий "Вскрытие шлейфа входа".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected List<MonitoringEventModelBase> EventsInputsTamperBegin(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();

            for (int i = 0; i < device.Counts.Zones; i++)
            {
                TransmitterMonitoringEventModel eventModel = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_TAMPER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZoneTamperBegin, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = false
                };

                events.Add(eventModel);
            }

            return events;
        }

        /// <summary>
        /// Получить список событий "Восстановление шлейфа входа".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected List<MonitoringEventModelBase> EventsInputsTamperRestore(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();

            for (int i = 0; i < device.Counts.Zones; i++)
            {
                TransmitterMonitoringEventModel eventModel = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_TAMPER_RESTORE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZoneTamperEnd, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = false
                };

                events.Add(eventModel);
            }

            return events;
        }

        /// <summary>
        /// Получить группу событий "Выходы".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Группа событий.</returns>
        protected List<MonitoringEventGroupModel> GetOutputsEventsGroup(ITransmitterDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(OutputsEventsGroupName, OutputsEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_ON, null, EventsOutputsOn(device))
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_OFF, null, EventsOutputsOff(device))
                .Build();
        }

        /// <summary>
        /// Получить список событий "Включение выхода охранного прибора".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected List<MonitoringEventModelBase> EventsOutputsOn(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();

            // Outputs are 1-based like inputs: WiredOutputs = 2 gives events for 1 and 2. A count
            // of 0 gives an empty subgroup list.
            for (int i = 0; i < device.Counts.WiredOutputs; i++)
            {
                // IsOutputControlEvent is cleared on both the on and off entries of every output.
                TransmitterMonitoringEventModel eventModel = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_ON,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.OutputOn, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    IsOutputControlEvent = false
                };

                events.Add(eventModel);
            }

            return events;
        }

        /// <summary>
        /// Получить список событий "Выключение выхода охранного прибора".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected List<MonitoringEventModelBase> EventsOutputsOff(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();

            // This loop must cover the same range as EventsOutputsOn, so that each output has both
            // an on and an off entry.
            for (int i = 0; i < device.Counts.WiredOutputs; i++)
            {
                TransmitterMonitoringEventModel eventModel = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_OFF,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.OutputOff, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    IsOutputControlEvent = false
                };

                events.Add(eventModel);
            }

            return events;
        }

        /// <summary>
        /// Получить группу событий "Раздел".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Группа событий.</returns>
        protected List<MonitoringEventGroupModel> GetPartitionEventsGroup(ITransmitterDevice device)
        {
            // Partitions have only arm and disarm subgroups, each with one entry per partition
            // counted from 0.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.PartitionEventsGroup, PartitionEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_ARM, null, EventsPartitionsFullArm(device))
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_DISARM, null, EventsPartitionsDisarming(device))
                .Build();
        }

        /// <summary>
        /// Получить список событий "Постановка на охрану раздела".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected List<MonitoringEventModelBase> EventsPartitionsFullArm(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();

            // Partition numbers start at 0, unlike inputs and outputs, which start at 1. With
            // Partitions = 3 the events carry 0, 1 and 2. Copying the input loop here would shift
            // every partition event by one.
            for (int i = 0; i < device.Counts.Partitions; i++)
            {
                TransmitterMonitoringEventModel eventModel = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PartArm, (byte)(i)),
                    MonitoringGroupType = MonitoringGroupType.Partition,
                    IsSkipInitialStateEvent = true
                };

                events.Add(eventModel);
            }

            return events;
        }

        /// <summary>
        /// Получить список событий "Снятие с охраны раздела".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected List<MonitoringEventModelBase> EventsPartitionsDisarming(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> events = new List<MonitoringEventModelBase>();

            // This loop must yield the same 0-based numbers as EventsPartitionsFullArm, so that
            // arming and disarming one partition carry the same number.
            for (int i = 0; i < device.Counts.Partitions; i++)
            {
                TransmitterMonitoringEventModel eventModel = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_DISARM,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PartDisarm, (byte)(i)),
                    MonitoringGroupType = MonitoringGroupType.Partition,
                    IsSkipInitialStateEvent = true
                };

                events.Add(eventModel);
            }

            return events;
        }

        /// <summary>
        /// Получить группу событий "Питание ТС".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Группа событий.</returns>
        protected List<MonitoringEventGroupModel> GetControlPanelPowerEventsGroup(ITransmitterDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(TransmitterPowerEventsGroupName, TransmitterPowerEventsGroupDescription)
                .AddEvents(EventsControlPanelPower(device))
                .Build();
        }

        /// <summary>
        /// Получить список событий.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected virtual List<MonitoringEventModelBase> EventsControlPanelPower(ITransmitterDevice device)
        {
            // Mains power is failure item 0 and the battery is item 1. All four entries set
            // IsSkipInitialStateEvent, as the input and partition arm/disarm entries do.
            return new List<MonitoringEventModelBase>
            {
                // Основное питание
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__POWER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureBegin, 0),
                    IsSkipInitialStateEvent = true
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__POWER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureEnd, 0),
                    IsSkipInitialStateEvent = true
                },
                // Основная батарея
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__BATTERY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureBegin, 1),
                    IsSkipInitialStateEvent = true
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__BATTERY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureEnd, 1),
                    IsSkipInitialStateEvent = true
                }
            };
        }

        /// <summary>
        /// Получить группу событий "Состояния ТС".
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Группа событий.</returns>
        private List<MonitoringEventGroupModel> GetControlPanelStatesEventsGroup(ITransmitterDevice device)
        {
            // This helper is private, like the phone line one, so a derived factory changes state
            // events only through the virtual EventsControlPanelState.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.TransmitterStatesEventsGroup, TransmitterStatesEventsGroupDescription)
                .AddEvents(EventsControlPanelState(device))
                .Build();
        }

        /// <summary>
        /// Получить список событий.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Список событий.</returns>
        protected virtual List<MonitoringEventModelBase> EventsControlPanelState(ITransmitterDevice device)
        {
            // Service mode is state code 9, and the SIM cards are failure items 4 and 5. Only the
            // DSim entries carry NameGrouped: the SIM 1 failure pair and the switch to SIM 1. SIM
            // 2 failures, modem reset and the switch to SIM 2 are tagged Sim2 without it. The
            // switch to SIM 2 (code 23) comes before the switch to SIM 1 (code 22).
            return new List<MonitoringEventModelBase>
            {
                // Сервисный режим
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_SERVICE_BEGIN,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.StateBegin, 9),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_SERVICE_END,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.StateEnd, 9),
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                // SIM1
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__SIM_1,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureBegin, 4),
                    MonitoringGroupType = MonitoringGroupType.DSim,
                    NameGrouped = Resource.MonitorEventEvent_SIM_FAILURE,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__SIM_1,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureEnd, 4),
                    MonitoringGroupType = MonitoringGroupType.DSim,
                    NameGrouped = Resource.MonitorEventEvent_SIM_FAILURE_END,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                // SIM2
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__SIM_2,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureBegin, 5),
                    MonitoringGroupType = MonitoringGroupType.Sim2,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__SIM_2,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FailureEnd, 5),
                    MonitoringGroupType = MonitoringGroupType.Sim2,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__MODEM_RESET,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 3),
                    MonitoringGroupType = MonitoringGroupType.Sim2,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__DUALSIM_SWITCH_TO_SIM2,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 23),
                    MonitoringGroupType = MonitoringGroupType.Sim2,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__DUALSIM_SWITCH_TO_SIM1,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.Notification, 22),
                    MonitoringGroupType = MonitoringGroupType.DSim,
                    NameGrouped = Resource.MonitorEventEvent_DUALSIM_SWITCH,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                },
            };
        }

        #region .ctor
        public LX20BEventsFactory()
        { }
        #endregion
    }
}
