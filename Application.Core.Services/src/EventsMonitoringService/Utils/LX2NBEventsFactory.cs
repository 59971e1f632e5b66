using System.Collections.Generic;

using Application.Core.Domain.Device;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Resources;
using Application.Core.Domain.Monitoring.MonitoringEvent;


namespace Application.Core.Services.EventsMonitoringService.Utils
{
    /// <summary>
    /// This factory builds the event catalogue for transmitter devices. The group descriptions and
    /// several event lists are virtual, so a derived factory can change them while keeping the same
    /// group layout.
    /// </summary>
    public class LX2NBEventsFactory : IEventsFactory
    {
        #region Properties

        /// <summary>
        /// Имя группы - "Датчики (ОЗ/СТ/НЗ), Взлом, Саботаж"
        /// </summary>
        protected virtual string InputsOnOffGroupDescription
        {
            get
            {
                return Resource.EventsGroupDescription_OnOff_Lock_Tamper;
            }
        }

        /// <summary>
        /// Имя группы - "Выходы"
        /// </summary>
        protected virtual string OutputsEventsGroupName
        {
            get
            {
                return Resource.OutputsEventsGroup;
            }
        }

        /// <summary>
        /// Описание группы - "Выходы"
        /// </summary>
        protected virtual string OutputsEventsGroupDescription
        {
            get
            {
                return Resource.OutputsTransmitterEventsGroupDescription;
            }
        }

        /// <summary>
        /// Имя группы - Питание панели
        /// </summary>
        protected virtual string TransmitterPowerEventsGroupDescription
        {
            get
            {
                return Resource.TransmitterPowerEventsGroupDescription;
            }
        }

        /// <summary>
        /// Имя группы - Разделы
        /// </summary>
        protected virtual string PartitionEventsGroupDescription
        {
            get
            {
                return Resource.PartitionEventsGroupDescription;
            }
        }

        /// <summary>
        /// The phone line group description is the variant without PSTN.
        /// </summary>
        protected virtual string PhoneLineEventsGroupDescription
        {
            get
            {
                return Resource.PhoneLineWithoutPstnEventsGroupDescription;
            }
        }

        /// <summary>
        /// Имя группы - Состояния панели
        /// </summary>
        protected virtual string TransmitterStatesEventsGroupDescription
        {
            get
            {
                // The states description is the variant for a single SIM card.
                return Resource.TransmitterStatesWithOneSimCardGroupDescription;
            }
        }

        /// <summary>
        /// Имя группы - связь с ПЦО
        /// </summary>
        protected virtual string CommunicationWithMonitoringCenterEventsGroupDescription
        {
            get
            {
                return Resource.CommunicationWithMonitoringCenterEventsGroupDescription;
            }
        }

        /// <summary>
        /// Имя группы - Информационные события
        /// </summary>
        protected virtual string InformationEventsGroupDescription
        {
            get
            {
                return Resource.TransmitterInformationEventsGroupDescription;
            }
        }
        #endregion

        #region IEventsFactory implementation

        /// <summary>
        /// Тип устройства  - панель
        /// </summary>
        public DeviceType Type
        {
            // This device type identifies the kind of device the factory handles. GetEvents still
            // checks the actual interface of the device it receives.
            get
            {
                return DeviceType.LX2NB;
            }
        }

        public MonitoringEventGroupsModel GetEvents(IDevice device)
        {
            // Any device that is not an ITransmitterDevice gets null rather than an empty model,
            // so callers have to check the result for null.
            if (!(device is ITransmitterDevice transmitterDevice))
            {
                return null;
            }

            // The order of the AddGroups calls is the order in which the groups are added to the
            // resulting catalogue.
            return new EventsGroupsBuilder()
              .AddGroups(GetInputsEventsGroup(transmitterDevice))
              .AddGroups(GetOutputsEventsGroup(transmitterDevice))
              .AddGroups(GetControlPanelPowerEventsGroup(transmitterDevice))
              .AddGroups(GetPartitionEventsGroup(transmitterDevice))
              .AddGroups(GetPhoneLineEventsGroup(transmitterDevice))
              .AddGroups(GetControlPanelStatesEventsGroup(transmitterDevice))
              .AddGroups(GetCommunicationWithMonitoringCenterEventsGroup(transmitterDevice)) //требует отдельной обработки
              .AddGroups(GetInformationEventsGroup(transmitterDevice))
              .Build();
        }

        private ICollection<MonitoringEventGroupModel> GetPhoneLineEventsGroup(ITransmitterDevice transmitterDevice)
        {
            // The device is passed through to EventsPhoneLine, but the events it returns do not
            // depend on it.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.PhoneLine, PhoneLineEventsGroupDescription)
                .AddEvents(EventsPhoneLine(transmitterDevice))
                .Build();
        }

        private List<MonitoringEventModelBase> EventsPhoneLine(ITransmitterDevice transmitterDevice)
        {
            // Each timer is a TIMEOUT and UPDATE pair that shares one number, 1 or 2. Both entries
            // of a pair must keep the same number. The device argument is not used, so this list
            // is the same for every transmitter.
            return new List<MonitoringEventModelBase>()
            {
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK, DeviceEvent = new MonitoringEventBase(MonitoringEventType.TIMER_TIMEOUT, 1) },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK, DeviceEvent = new MonitoringEventBase(MonitoringEventType.TIMER_UPDATE, 1) },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK_IDLE, DeviceEvent = new MonitoringEventBase(MonitoringEventType.TIMER_TIMEOUT, 2) },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK_IDLE, DeviceEvent = new MonitoringEventBase(MonitoringEventType.TIMER_UPDATE, 2) }
           };
        }

        /// <summary>
        /// Группа событий связь с ПЦО
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventGroupModel> GetCommunicationWithMonitoringCenterEventsGroup(ITransmitterDevice device)
        {
            // Unlike the other groups, this group passes an extra watchdog description to
            // AddGroup.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.CommunicationWithMonitoringCenterEventsGroup, CommunicationWithMonitoringCenterEventsGroupDescription, Resource.WatchdogCommunicationWithMonitoringCenterEventsGroupDescription)
                .AddEvents(EventsCommunicationWithMonitoringCenter(device))
                .Build();
        }

        /// <summary>
        /// События связи с ПЦО
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(ITransmitterDevice device)
        {
            // All of these are NOTIFICATION codes, and they must stay distinct from the
            // NOTIFICATION codes 0 and 5 in EventsInformation. Otherwise one device event would
            // appear in two groups. The list is virtual, so a derived factory can replace the
            // whole set.
            return new List<MonitoringEventModelBase>()
            {
                new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE, DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 1), IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGE_START, DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 15), IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED, DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 4), IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_UPGRADE_START, DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 16), IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_CHANGED, DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 17), IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG, DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 6), IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG, DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 7), IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_STATE_BEGIN__States__JAMMING, DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_BEGIN, 8), IsStatusEvent = false },
                 new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_STATE_END__States__JAMMING, DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_END, 8), IsStatusEvent = false }
                 //новые для LX2
                 ,
                 new TransmitterMonitoringEventModel { Name = Resource.MonitorEventEvent_FACILITY_LOCK__Locks__SMSLIMIT, DeviceEvent = new MonitoringEventBase(MonitoringEventType.FACILITY_LOCK, 0)},
                 new TransmitterMonitoringEventModel { Name = Resource.MonitorEventEvent_FACILITY_UNLOCK__Locks__SMSLIMIT, DeviceEvent = new MonitoringEventBase(MonitoringEventType.FACILITY_UNLOCK, 0)},
               
            };
        }

        /// <summary>
        /// Группа "Информационные события"
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventGroupModel> GetInformationEventsGroup(ITransmitterDevice device)
        {
            // The information group is built the same way as the other flat groups: one group with
            // its events, and no subgroups.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.InformationEventsGroup, InformationEventsGroupDescription)
                .AddEvents(EventsInformation(device))
                .Build();
        }

        /// <summary>
        /// События Информационные события
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsInformation(ITransmitterDevice device)
        {
            return new List<MonitoringEventModelBase>()
            {
                new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__STARTUP, DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 0),  IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false },
               new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP, DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 5), IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false },
            };
        }

        /// <summary>
        /// Группа событий шлейфов
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventGroupModel> GetInputsEventsGroup(ITransmitterDevice device)
        {
            // The group gets three descriptions, and the same OnOff resource is passed twice. The
            // six subgroups follow the order arm, disarm, lock, unlock, tamper, restore.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.Inputs, InputsOnOffGroupDescription, Resource.EventsGroupDescription_OnOff, Resource.EventsGroupDescription_OnOff)
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_ON_GroupDescription, null, EventsInputsArm(device)) //"Взятие"
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_OFF_GroupDescription, null, EventsInputsDisarm(device)) //"Снятие"
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_LOCK, null, EventsInputsLock(device)) //"Блокировка"
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_UNLOCK, null, EventsInputsUnlock(device)) //"Разблокировка"
                .AddSubGroup(Resource.MonitorEventEvent_WIRED_INPUT_TAMPER, null, EventsInputsTamperBegin(device)) // "Взлом"
                .AddSubGroup(Resource.MonitorEventEvent_WIRED_INPUT_TAMPER_END, null, EventsInputsTamperRestore(device)) // "Восстановление взлома"
                .Build();
        }

        /// <summary>
        /// Взятие
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsArm(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> monitoringEvents = new List<MonitoringEventModelBase>();


            // Zones are numbered from 1, so event numbers run from 1 to Counts.Zones. When Zones
            // is 0, no zone events are added and the list stays empty.
            for (int i = 0; i < device.Counts.Zones; i++)
            {
                monitoringEvents.Add(
                  new TransmitterMonitoringEventModel()
                  {
                      Name = Resource.MonitorEventEvent_INPUT_ON,
                      DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_ON, (byte)(i + 1)),
                      MonitoringGroupType = MonitoringGroupType.Input,
                      IsSkipInitialStateEvent = true
                  }
                );
            }

            // Only the arm subgroup lists external inputs. The disarm, lock, unlock and tamper
            // lists cover zones only. External inputs also keep IsSkipInitialStateEvent false,
            // while zones set it to true.
            for (int i = 0; i < device.Counts.ExternalInputs; i++)
            {
                monitoringEvents.Add(
                  new TransmitterMonitoringEventModel()
                  {
                      Name = Resource.MonitorEventEvent_INPUT_ON_EXTERNAL,
                      DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_ON, (byte)(device.Counts.Zones + i + 1)),
                      MonitoringGroupType = MonitoringGroupType.Input,
                      IsSkipInitialStateEvent = false,
                      IsStatusEvent = false,
                      IsSmsNotificationEvent = false
                  }
                );
            }

            return monitoringEvents;
        }

        /// <summary>
        /// Снятие
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsDisarm(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> monitoringEvents = new List<MonitoringEventModelBase>();


            // Disarm events use the same numbering from 1 as the arm events, so INPUT_ON and
            // INPUT_OFF for one zone carry the same number.
            for (int i = 0; i < device.Counts.Zones; i++)
            {
                monitoringEvents.Add(
                  new TransmitterMonitoringEventModel()
                  {
                      Name = Resource.MonitorEventEvent_INPUT_OFF,
                      DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_OFF, (byte)(i + 1)),
                      MonitoringGroupType = MonitoringGroupType.Input,
                      IsSkipInitialStateEvent = true
                  }
                );
            }

            return monitoringEvents;
        }

        /// <summary>
        /// Сформировать группу событий "Блокировка"
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsLock(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> monitoringEvents = new List<MonitoringEventModelBase>();

            // Lock events are created for zones only, numbered from 1. All three flags are set to
            // false explicitly.
            for (int i = 0; i < device.Counts.Zones; i++)
            {
                monitoringEvents.Add(
                  new TransmitterMonitoringEventModel()
                  {
                      Name = Resource.MonitorEventEvent_INPUT_LOCK,
                      DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_LOCK, (byte)(i + 1)),
                      MonitoringGroupType = MonitoringGroupType.Input,
                      IsStatusEvent = false,
                      IsSkipInitialStateEvent = false,
                      IsSmsNotificationEvent = false
                  }
                );
            }


            return monitoringEvents;
        }


        /// <summary>
        /// Сформировать группу событий "Разблокировка"
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsUnlock(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> monitoringEvents = new List<MonitoringEventModelBase>();

            for (int i = 0; i < device.Counts.Zones; i++)
            {
                monitoringEvents.Add(
                  new TransmitterMonitoringEventModel()
                  {
                      Name = Resource.MonitorEventEvent_INPUT_UNLOCK,
                      DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_UNLOCK, (byte)(i + 1)),
                      MonitoringGroupType = MonitoringGroupType.Input,
                      IsStatusEvent = false,
                      IsSkipInitialStateEvent = false,
                      IsSmsNotificationEvent = false
                  }
                );
            }


            return monitoringEvents;
        }

        /// <summary>
        /// Взлом
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsTamperBegin(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> monitoringEvents = new List<MonitoringEventModelBase>();

            // Tamper begin and tamper end for one zone share the number i + 1, which lets the two
            // events be paired.
            for (int i = 0; i < device.Counts.Zones; i++)
            {
                monitoringEvents.Add(
                  new TransmitterMonitoringEventModel()
                  {
                      Name = Resource.MonitorEventEvent_INPUT_TAMPER,
                      DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_TAMPER, (byte)(i + 1)),
                      MonitoringGroupType = MonitoringGroupType.Input,
                      IsStatusEvent = false,
                      IsSkipInitialStateEvent = false,
                      IsSmsNotificationEvent = false
                  }
                );
            }

            return monitoringEvents;
        }

        /// <summary>
        /// Восстановление после взлома
        /// </summary>
        /// <param name="device"></param>
        protected List<MonitoringEventModelBase> EventsInputsTamperRestore(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> monitoringEvents = new List<MonitoringEventModelBase>();

            // The restore event is INPUT_TAMPER_END, with the same numbering as INPUT_TAMPER in
            // EventsInputsTamperBegin.
            for (int i = 0; i < device.Counts.Zones; i++)
            {
                monitoringEvents.Add(
                  new TransmitterMonitoringEventModel()
                  {
                      Name = Resource.MonitorEventEvent_INPUT_TAMPER_RESTORE,
                      DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_TAMPER_END, (byte)(i + 1)),
                      MonitoringGroupType = MonitoringGroupType.Input,
                      IsStatusEvent = false,
                      IsSkipInitialStateEvent = false,
                      IsSmsNotificationEvent = false
                  }
                );
            }

            return monitoringEvents;
        }

        /// <summary>
        /// Группа событий выходов
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventGroupModel> GetOutputsEventsGroup(ITransmitterDevice device)
        {
            // Two subgroups with one entry per wired output each. When WiredOutputs is 0, both
            // lists are empty.
            return new EventsGroupsBuilder()
                .AddGroup(OutputsEventsGroupName, OutputsEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_ON, null, EventsOutputsOn(device))
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_OFF, null, EventsOutputsOff(device))
                .Build();
        }


        /// <summary>
        /// Сформировать группу событий "Включение выхода"
        /// </summary>
        protected List<MonitoringEventModelBase> EventsOutputsOn(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> monitoringEvents = new List<MonitoringEventModelBase>();

            // Outputs are numbered from 0, not from 1 as zones are. An output at loop index 0
            // therefore reports OUTPUT_ON with number 0, and it must be matched on that value.
            for (byte i = 0; i < device.Counts.WiredOutputs; i++)
            {
                monitoringEvents.Add(
                  new TransmitterMonitoringEventModel()
                  {
                      Name = Resource.MonitorEventEvent_OUTPUT_ON,
                      DeviceEvent = new MonitoringEventBase(MonitoringEventType.OUTPUT_ON, i),
                      MonitoringGroupType = MonitoringGroupType.Output,
                      IsOutputControlEvent = false
                  }
                );
            }

            return monitoringEvents;
        }

        /// <summary>
        /// Сформировать группу событий "Выключение выхода"
        /// </summary>
        protected List<MonitoringEventModelBase> EventsOutputsOff(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> monitoringEvents = new List<MonitoringEventModelBase>();

            // Uses the same numbering from 0 as EventsOutputsOn, so OUTPUT_ON and OUTPUT_OFF for
            // one output carry the same number.
            for (byte i = 0; i < device.Counts.WiredOutputs; i++)
            {
                monitoringEvents.Add(
                  new TransmitterMonitoringEventModel()
                  {
                      Name = Resource.MonitorEventEvent_OUTPUT_OFF,
                      DeviceEvent = new MonitoringEventBase(MonitoringEventType.OUTPUT_OFF, i),
                      MonitoringGroupType = MonitoringGroupType.Output,
                      IsOutputControlEvent = false
                  }
                );
            }

            return monitoringEvents;
        }

        /// <summary>
        /// Группа событий Информация о разделах
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventGroupModel> GetPartitionEventsGroup(ITransmitterDevice device)
        {
            // One arm event and one disarm event are created for each partition in
            // Counts.Partitions.
            return new EventsGroupsBuilder()
              .AddGroup(Resource.PartitionEventsGroup, PartitionEventsGroupDescription)
              .AddSubGroup(Resource.MonitorEventEvent_PARTITION_ARM, null, EventsPartitionsFullArm(device))
              .AddSubGroup(Resource.MonitorEventEvent_PARTITION_DISARM, null, EventsPartitionsDisarming(device))
              .Build();
        }


        /// <summary>
        /// Взятие под охрану разделов
        /// </summary>
        /// <param name="device"></param>
        protected List<MonitoringEventModelBase> EventsPartitionsFullArm(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> monitoringEvents = new List<MonitoringEventModelBase>();

            // Partitions are numbered from 0, like outputs and unlike zones. The arm and disarm
            // lists use the same index, so both events for one partition carry the same number.
            for (int i = 0; i < device.Counts.Partitions; i++)
            {
                monitoringEvents.Add(
                  new TransmitterMonitoringEventModel()
                  {
                      Name = Resource.MonitorEventEvent_PARTITION_ARM,
                      DeviceEvent = new MonitoringEventBase(MonitoringEventType.PARTITION_ARM, (byte)i),
                      MonitoringGroupType = MonitoringGroupType.Partition,
                      IsSkipInitialStateEvent = true
                  }
                );
            }

            return monitoringEvents;
        }

        /// <summary>
        /// Cнятие с охраны разделов
        /// </summary>
        /// <param name="device"></param>
        protected List<MonitoringEventModelBase> EventsPartitionsDisarming(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> monitoringEvents = new List<MonitoringEventModelBase>();

            // Disarm numbering matches EventsPartitionsFullArm. Both events set
            // IsSkipInitialStateEvent to true.
            for (int i = 0; i < device.Counts.Partitions; i++)
            {
                monitoringEvents.Add(
                    new TransmitterMonitoringEventModel()
                    {
                        Name = Resource.MonitorEventEvent_PARTITION_DISARM,
                        DeviceEvent = new MonitoringEventBase(MonitoringEventType.PARTITION_DISARM, (byte)i),
                        MonitoringGroupType = MonitoringGroupType.Partition,
                        IsSkipInitialStateEvent = true
                    }
                );
            }

            return monitoringEvents;
        }

        /// <summary>
        /// Группа событий Питание панели
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventGroupModel> GetControlPanelPowerEventsGroup(ITransmitterDevice device)
        {
            // The power group has no subgroups, and its events are added directly under the group.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.TransmitterPowerEventsGroup, TransmitterPowerEventsGroupDescription)
                .AddEvents(EventsControlPanelPower(device))
                .Build();
        }

        private List<MonitoringEventModelBase> EventsControlPanelPower(ITransmitterDevice device)
        {
            // Power failure begin and end both use FailItems number 0 and IsSkipInitialStateEvent
            // true. The device argument is not used.
            return new List<MonitoringEventModelBase>()
            {
               new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__POWER, DeviceEvent = new MonitoringEventBase(MonitoringEventType.FAILURE_BEGIN, 0),  IsSkipInitialStateEvent = true },
               new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__POWER, DeviceEvent = new MonitoringEventBase(MonitoringEventType.FAILURE_END, 0), IsSkipInitialStateEvent = true },
            };
        }
        #endregion

        /// <summary>
        /// Группа событий Состояния панели
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private List<MonitoringEventGroupModel> GetControlPanelStatesEventsGroup(ITransmitterDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.TransmitterStatesEventsGroup, TransmitterStatesEventsGroupDescription)
                .AddEvents(EventsControlPanelState(device))
                .Build();
        }

        /// <summary>
        /// Returns a fixed list no matter which device is passed.
        /// </summary>
        protected virtual List<MonitoringEventModelBase> EventsControlPanelState(ITransmitterDevice device)
        {
            // The service state begin and end share state code 9. This method is virtual, but
            // GetControlPanelStatesEventsGroup is private, so a derived factory can replace the
            // events but not the group name or description.
            return new List<MonitoringEventModelBase>()
            {
                new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_SERVICE_BEGIN, DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_BEGIN, 9), IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false },
                new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_SERVICE_END, DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_END, 9), IsStatusEvent = false, IsSkipInitialStateEvent = false, IsSmsNotificationEvent = false }
            };
        }
    }
}
