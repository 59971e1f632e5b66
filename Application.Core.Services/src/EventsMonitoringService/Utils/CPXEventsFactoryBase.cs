using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Resources;
using Application.Core.Services.EventsMonitoringService.Utils.RestrictionCheckers.Enums;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Utils;

namespace Application.Core.Services.EventsMonitoringService.Utils
{
    /// <summary>
    /// Класс, получающий события с виртуального устройства.
    /// </summary>
    public abstract class CPXEventsFactoryBase : IEventsFactory
    {
        #region Properties

        /// <summary>
        /// Описание группы событий "Тревоги от датчиков".
        /// </summary>
        protected virtual string AlarmFromDetectorsEventsGroupDescription
        {
            // Descriptions are virtual, so a derived factory can change the text without touching
            // the group builders that read them.
            get { return Resource.AlarmFromDetectorsEventsGroupDescription; }
        }

        /// <summary>
        /// Описание группы событий "Вскрытие от датчиков".
        /// </summary>
        protected virtual string DetectorsTamperEventsGroupDescription
        {
            get { return Resource.DetectorsTamperEventsGroupDescription; }
        }

        /// <summary>
        /// Название группы событий "Выходы".
        /// </summary>
        protected virtual string OutputsEventsGroupName
        {
            get { return Resource.OutputsEventsGroup; }
        }

        /// <summary>
        /// Описание группы событий "Выходы".
        /// </summary>
        protected virtual string OutputsEventsGroupDescription
        {
            get { return Resource.OutputsEventsGroupDescription; }
        }

        /// <summary>
        /// Описание группы событий "Бесперебойное питание приёмно-контрольного прибора".
        /// </summary>
        protected virtual string ControlPanelPowerEventsGroupDescription
        {
            get { return Resource.ControlPanelPowerEventsGroupDescription; }
        }

        /// <summary>
        /// Описание группы событий "Состояние датчиков".
        /// </summary>
        protected virtual string DetectorsStateEventsGroupDescription
        {
            get { return Resource.DetectorsStateEventsGroupDescription; }
        }

        /// <summary>
        /// Описание группы событий "Разделы".
        /// </summary>
        protected virtual string PartitionEventsGroupDescription
        {
            get { return Resource.PartitionEventsGroupDescription; }
        }

        /// <summary>
        /// Название группы событий "Периферийные устройства".
        /// </summary>
        protected virtual string PeripheralsEventsGroupName { get { return string.Empty; } }

        /// <summary>
        /// Описание группы событий "Периферийные устройства".
        /// </summary>
        protected virtual string PeripheralsEventsGroupDescription { get { return string.Empty; } }

        /// <summary>
        /// Описание группы событий "События KM-PRO".
        /// </summary>
        protected virtual string EventsOfEmergencyEventsGroupDescription
        {
            get { return Resource.EventsOfEmergencyEventsGroupDescription; }
        }

        /// <summary>
        /// Описание группы событий "Состояния приёмно-контрольного прибора".
        /// </summary>
        protected virtual string ControlPanelStatesEventsGroupDescription
        {
            get { return Resource.ControlPanelStatesEventsGroupDescription; }
        }

        /// <summary>
        /// Описание группы событий "Связь с монитринговым центром".
        /// </summary>
        protected virtual string CommunicationWithMonitoringCenterEventsGroupDescription
        {
            get { return Resource.CommunicationWithMonitoringCenterEventsGroupDescription; }
        }

        /// <summary>
        /// Описание группы событий "Информация".
        /// </summary>
        protected virtual string InformationEventsGroupDescription
        {
            get { return Resource.InformationEventsGroupDescription; }
        }

        /// <summary>
        /// Получает тип устройства, задаваемый наследниками
        /// См. <see cref="DeviceType"/>.
        /// </summary>
        public virtual DeviceType Type { get { return DeviceType.None; } }

        #endregion
        #region Methods

        #region Abstract

        /// <summary>
        /// Получает список событий теийных групп датчиков или выходов, специфичных для периферийных устройств прибора.
        /// Этот метод необходимо переопределить для каждого типа периферийных устройств, соблендая требования и спецификации.
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список специфичных для периферийных устройств событий.</param>
        /// <returns> Список групп событий.</returns>
        protected abstract List<MonitoringEventGroupModel> GetPeripheralsEventsGroup(ICpxDevice device);

        #endregion

        #region Virtual

        /// <summary>
        /// Получает список событий прибора.
        /// </summary>
        /// <param name="device"> Объект прибора.</param>
        /// <returns>Список групп событий.</returns>
        public abstract MonitoringEventGroupsModel GetEvents(IDevice device);

        /// <summary>
        /// Получает список событий группы "Тревоги от датчиков".
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список событий.</param>
        /// <returns> Список групп событий.</returns>
        protected List<MonitoringEventGroupModel> GetAlarmFromDetectorsEventsGroup(ICpxDevice device)
        {
            // The group name comes straight from Resource, while the description goes through an
            // overridable property. Each subgroup heading reuses the resource string of the events
            // it holds.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.AlarmFromDetectorsEventsGroup, AlarmFromDetectorsEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_ARM, null, EventsInputsArm(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_DISARM, null, EventsInputsDisarm(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_LOCK, null, EventsInputsLock(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_UNLOCK, null, EventsInputsUnlock(device))
                .Build();
        }

        /// <summary>
        /// Получает список событий группы "Вскрытие от датчиков".
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список событий.</param>
        /// <returns> Список групп событий.</returns>
        protected List<MonitoringEventGroupModel> GetDetectorsTamperEventsGroup(ICpxDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.DetectorsTamperEventsGroup, DetectorsTamperEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_TAMPER, null, EventsInputsTamperBegin(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_TAMPER_RESTORE, null, EventsInputsTamperRestore(device))
                .Build();
        }

        /// <summary>
        /// Получает список событий группы "Выходы".
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список событий.</param>
        /// <returns> Список групп событий.</returns>
        protected List<MonitoringEventGroupModel> GetOutputsEventsGroup(ICpxDevice device)
        {
            // Unlike the other groups, both the name and the description of the outputs group come
            // from overridable properties.
            return new EventsGroupsBuilder()
                .AddGroup(OutputsEventsGroupName, OutputsEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_ON, null, EventsOutputsOn(device))
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_OFF, null, EventsOutputsOff(device))
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_TAMPER, null, EventsOutputsFailure(device))
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_TAMPER_RESTORE, null, EventsOutputsRestore(device))
                .Build();
        }

        /// <summary>
        /// Получает список событий группы "Бесперебойное питание приёмно-контрольного прибора".
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список событий.</param>
        /// <returns> Список групп событий.</returns>
        protected List<MonitoringEventGroupModel> GetControlPanelPowerEventsGroup(ICpxDevice device)
        {
            // Power events are added directly, without subgroups.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.ControlPanelPowerEventsGroup, ControlPanelPowerEventsGroupDescription)
                .AddEvents(EventsControlPanelPower(device))
                .Build();
        }

        /// <summary>
        /// Получает список событий группы "Состояние датчиков".
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список событий.</param>
        /// <returns> Список групп событий.</returns>
        protected List<MonitoringEventGroupModel> GetDetectorsStateEventsGroup(ICpxDevice device)
        {
            // Per-zone SMS events become subgroups, and the single group-wide monitoring events
            // are added flat after them. So power failure, power restore, lost and restore each
            // appear twice. The per-zone entries have IsMonitoringEvent false; the group-wide
            // entries have IsSmsNotificationEvent false and IsGroupEvent true.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.DetectorsStateEventsGroup, DetectorsStateEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_SERVICE_BEGIN, null, EventsInputsServiceBegin(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_SERVICE_END, null, EventsInputsServiceRestore(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_MALFUNCTION_BEGIN, null, EventsInputsMalfunctionBegin(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_MALFUNCTION_END, null, EventsInputsMalfunctionEnd(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_POWER_FAILURE, null, EventsDetectorsBatteryFailureSms(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_POWER_RESTORE, null, EventsDetectorsBatteryRestoreSms(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_LOST, null, EventsDetectorsCommunicationLostSms(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_RESTORE, null, EventsDetectorsCommunicationRestoreSms(device))
                .AddEvents(EventsDetectorsBatteryFailureMonitoring(device))
                .AddEvents(EventsDetectorsBatteryRestoreMonitoring(device))
                .AddEvents(EventsDetectorsCommunicationLostMonitoring(device))
                .AddEvents(EventsDetectorsCommunicationRestoreMonitoring(device))
                .Build();
        }

        /// <summary>
        /// Получает список событий группы "Разделы".
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список событий.</param>
        /// <returns> Список групп событий.</returns>
        protected List<MonitoringEventGroupModel> GetPartitionEventsGroup(ICpxDevice device)
        {
            // Each arming mode and disarming gets its own subgroup, with one entry per partition.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.PartitionEventsGroup, PartitionEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_ARM_FULL, null, EventsPartitionsFullArm(device))
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_ARM_STAY, null, EventsPartitionsArmStay(device))
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_ARM_NIGHT, null, EventsPartitionsArmSleep(device))
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_DISARM, null, EventsPartitionsDisarming(device))
                .Build();
        }

        /// <summary>
        /// Получает список событий группы "События KM-PRO".
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список событий.</param>
        /// <returns> Список групп событий.</returns>
        protected virtual List<MonitoringEventGroupModel> GetEventsOfEmergencyEventsGroup(ICpxDevice device)
        {
            // This is the only virtual group getter, so a descendant can replace the whole
            // emergency group. Its keypad and AUX lists can also be overridden one by one.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.EventsOfEmergencyEventsGroup, EventsOfEmergencyEventsGroupDescription)
                .AddEvents(EventsKeypadAlarms(device))
                .AddEvents(EventsAuxOutputs(device))
                .AddEvents(EventsKeyswitchAlarms(device))
                .Build();
        }

        /// <summary>
        /// Получает список событий группы "Состояния приёмно-контрольного прибора".
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список событий.</param>
        /// <returns> Список групп событий.</returns>
        protected List<MonitoringEventGroupModel> GetControlPanelStatesEventsGroup(ICpxDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.ControlPanelStatesEventsGroup, ControlPanelStatesEventsGroupDescription)
                .AddEvents(EventsControlPanelState(device))
                .Build();
        }

        /// <summary>
        /// Получает список событий группы "Связь с монитринговым центром".
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список событий.</param>
        /// <returns> Список групп событий.</returns>
        protected List<MonitoringEventGroupModel> GetCommunicationWithMonitoringCenterEventsGroup(ICpxDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.CommunicationWithMonitoringCenterEventsGroup, CommunicationWithMonitoringCenterEventsGroupDescription)
                .AddEvents(EventsCommunicationWithMonitoringCenter(device))
                .Build();
        }

        /// <summary>
        /// Получает список событий группы "Информация".
        /// </summary>
        /// <param name="device"> Устройство, с которого необходимо получить список событий.</param>
        /// <returns> Список групп событий.</returns>
        protected List<MonitoringEventGroupModel> GetInformationEventsGroup(ICpxDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.InformationEventsGroup, InformationEventsGroupDescription)
                .AddEvents(EventsInformation(device))
                .Build();
        }

        #endregion

        #region Private

        #region Events

        /// <summary>
        /// Получает список информационных событий "Взятие секции по проводному входу" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsArm(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // One event per zone, and the list is empty when there are no zones. Zone numbers are
            // 1-based in both the device index and Detail, so zone 1 is i = 0. The byte cast keeps
            // only the low 8 bits, so from zone 256 the device index and Detail no longer match.
            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Arming a zone input is also sent to smart home as a zone ALARM_BEGIN, alongside
                // INPUT_ARM.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_ARM,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_ARM, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    SmartHomeZoneEvent = new ZoneEvent { Name = "ALARM_BEGIN", Detail = (i + 1).ToString() },
                    SmartHomeCpxEvent = new CpxEvent { Name = "INPUT_ARM", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Снятие секции по проводному входу" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsDisarm(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Disarming a zone input is also sent to smart home as a zone ALARM_END.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_DISARM,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_DISARM, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    SmartHomeZoneEvent = new ZoneEvent { Name = "ALARM_END", Detail = (i + 1).ToString() },
                    SmartHomeCpxEvent = new CpxEvent { Name = "INPUT_DISARM", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Временное снятие секции по проводному входу" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsLock(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Lock has only the INPUT_LOCK smart-home event and no zone-level event.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_LOCK,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_LOCK, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    SmartHomeCpxEvent = new CpxEvent { Name = "INPUT_LOCK", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информацинных событий " Временное снятие секции по событию с проводного входа" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsUnlock(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Unlock has only the INPUT_UNLOCK smart-home event and no zone-level event.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_UNLOCK,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_UNLOCK, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    SmartHomeCpxEvent = new CpxEvent { Name = "INPUT_UNLOCK", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Начало вскрытия по проводному входу" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsTamperBegin(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Tamper begin is also sent as a zone TAMPER_BEGIN.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_TAMPER,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_TAMPER, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    SmartHomeZoneEvent = new ZoneEvent { Name = "TAMPER_BEGIN", Detail = (i + 1).ToString() },
                    SmartHomeCpxEvent = new CpxEvent { Name = "INPUT_TAMPER", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Окончание вскрытия по проводному входу" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsTamperRestore(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Tamper restore is also sent as a zone TAMPER_END.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_TAMPER_RESTORE,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_TAMPER_RESTORE, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    SmartHomeZoneEvent = new ZoneEvent { Name = "TAMPER_END", Detail = (i + 1).ToString() },
                    SmartHomeCpxEvent = new CpxEvent { Name = "INPUT_TAMPER_RESTORE", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Включение проводного выхода" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsWiredOutputsOn(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.WiredOutputs; i++)
            {
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_ON,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.OUTPUT_ON, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    SmartHomeCpxEvent = new CpxEvent { Name = "OUTPUT_ON", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Включение выхода" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsOutputsOn(ICpxDevice device)
        {
            // Only wired outputs are listed by default. EventsWirelessOutputsOn is not called
            // here, so wireless outputs appear only if an override adds them.
            return EventsWiredOutputsOn(device);
        }

        /// <summary>
        /// Получает список информационных событий "Отключение выхода" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsOutputsOff(ICpxDevice device)
        {
            // Only wired outputs are listed by default. EventsWirelessOutputsOff is called only by
            // overrides.
            return EventsWiredOutputsOff(device);
        }

        /// <summary>
        /// Получает список информационных событий "Включение беспроводного выхода" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsWirelessOutputsOn(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.WirelessOutputs; i++)
            {
                // Wireless outputs are numbered after the wired ones. With 4 wired and 2 wireless
                // outputs, they get 5 and 6 in both the device index and Detail.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_ON,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.OUTPUT_ON, (byte)(device.Counts.WiredOutputs + i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    SmartHomeCpxEvent = new CpxEvent { Name = "OUTPUT_ON", Detail = (device.Counts.WiredOutputs + i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Отключение проводного выхода" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsWiredOutputsOff(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.WiredOutputs; i++)
            {
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_OFF,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.OUTPUT_OFF, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    SmartHomeCpxEvent = new CpxEvent { Name = "OUTPUT_OFF", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Отключение беспроводного выхода" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsWirelessOutputsOff(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.WirelessOutputs; i++)
            {
                // Same numbering as wireless switch-on. With 4 wired outputs, the first wireless
                // output is 5.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_OFF,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.OUTPUT_OFF, (byte)(device.Counts.WiredOutputs + i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    SmartHomeCpxEvent = new CpxEvent { Name = "OUTPUT_OFF", Detail = (device.Counts.WiredOutputs + i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Начало вскрытия выхода" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsOutputsFailure(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // Covers wired outputs only. The device event type is OUTPUT_FAILURE, while the name
            // and smart-home code use OUTPUT_TAMPER.
            for (var i = 0; i < device.Counts.WiredOutputs; i++)
            {
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_TAMPER,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.OUTPUT_FAILURE, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    SmartHomeCpxEvent = new CpxEvent { Name = "OUTPUT_TAMPER", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Окончание вскрытия выхода" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsOutputsRestore(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // Covers wired outputs only, matching the tamper-begin list.
            for (var i = 0; i < device.Counts.WiredOutputs; i++)
            {
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_TAMPER_RESTORE,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.OUTPUT_TAMPER_RESTORE, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    SmartHomeCpxEvent = new CpxEvent { Name = "OUTPUT_TAMPER_RESTORE", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список событий, связанных с питанием приёмно-контрольного прибора.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsControlPanelPower(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // Power and battery are told apart by the FailureDeviceItems value on FAILURE_BEGIN
            // and FAILURE_END. The SIM failures use the same event types with other items.
            // Smart-home begin is FAILURE and end is FAILURE_END. No MonitoringGroupType is set.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__POWER,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.FAILURE_BEGIN,
                    (byte)FailureDeviceItems.POWER),
                SmartHomeCpxEvent = new CpxEvent { Name = "FAILURE", Detail = "POWER" }
            });

            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__POWER,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.FAILURE_END,
                    (byte)FailureDeviceItems.POWER),
                SmartHomeCpxEvent = new CpxEvent { Name = "FAILURE_END", Detail = "POWER" }
            });

            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__BATTERY,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.FAILURE_BEGIN,
                    (byte)FailureDeviceItems.BATTERY),
                SmartHomeCpxEvent = new CpxEvent { Name = "FAILURE", Detail = "BATTERY" }
            });

            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__BATTERY,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.FAILURE_END,
                    (byte)FailureDeviceItems.BATTERY),
                SmartHomeCpxEvent = new CpxEvent { Name = "FAILURE_END", Detail = "BATTERY" }
            });

            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Начало обслуживания входа" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsServiceBegin(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Service and malfunction events are sent both as a zone event and as a CPX INPUT_
                // event, each carrying the 1-based zone number.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_SERVICE_BEGIN,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_SERVICE_BEGIN,
                        (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    SmartHomeZoneEvent = new ZoneEvent { Name = "SERVICE_BEGIN", Detail = (i + 1).ToString() },
                    SmartHomeCpxEvent = new CpxEvent { Name = "INPUT_SERVICE_BEGIN", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }

            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Окончание обслуживания входа" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsServiceRestore(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_SERVICE_END,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_SERVICE_END,
                        (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    SmartHomeZoneEvent = new ZoneEvent { Name = "SERVICE_END", Detail = (i + 1).ToString() },
                    SmartHomeCpxEvent = new CpxEvent { Name = "INPUT_SERVICE_END", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }

            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Начало неисправности проводного входа" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsMalfunctionBegin(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_MALFUNCTION_BEGIN,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_MALFUNCTION_BEGIN,
                        (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    SmartHomeZoneEvent = new ZoneEvent { Name = "MALFUNCTION_BEGIN", Detail = (i + 1).ToString() },
                    SmartHomeCpxEvent = new CpxEvent { Name = "INPUT_MALFUNCTION_BEGIN", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }

            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Конец неисправности проводного входа" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsInputsMalfunctionEnd(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_MALFUNCTION_END,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_MALFUNCTION_END,
                        (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    SmartHomeZoneEvent = new ZoneEvent { Name = "MALFUNCTION_END", Detail = (i + 1).ToString() },
                    SmartHomeCpxEvent = new CpxEvent { Name = "INPUT_MALFUNCTION_END", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }

            return result;
        }

        /// <summary>
        /// Получает список событий связанных с разрядом батареи беспроводного датчика.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsDetectorsBatteryFailureMonitoring(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // One entry covers all wireless detectors. Its device index is
            // FailureCommonItems.WirelessDetectors, not a zone number. The name is the per-zone
            // subgroup heading passed through Functions.StripMarks. The per-zone counterpart with
            // the same event type comes from EventsDetectorsBatteryFailureSms.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Functions.StripMarks(Resource.MonitorEventEvent_INPUT_POWER_FAILURE, true),
                DeviceEvent =
                    new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_POWER_FAILURE,
                        (byte)FailureCommonItems.WirelessDetectors),
                IsSmsNotificationEvent = false,
                IsGroupEvent = true
            });

            return result;
        }

        /// <summary>
        /// Получает список событий связанных с заменой батареи беспроводного датчика.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsDetectorsBatteryRestoreMonitoring(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // Group-wide counterpart of EventsDetectorsBatteryRestoreSms. It is keyed by
            // FailureCommonItems.WirelessDetectors rather than a zone number.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Functions.StripMarks(Resource.MonitorEventEvent_INPUT_POWER_RESTORE, true),
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_POWER_RESTORE,
                    (byte)FailureCommonItems.WirelessDetectors),
                IsSmsNotificationEvent = false,
                IsGroupEvent = true
            });

            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Разряд батареи беспроводного датчика" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsDetectorsBatteryFailureSms(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Per-zone entry with IsMonitoringEvent false and no smart-home mapping. The
                // monitoring side for this event type is the single entry from
                // EventsDetectorsBatteryFailureMonitoring.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_POWER_FAILURE,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_POWER_FAILURE,
                        (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsMonitoringEvent = false
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Замена батареи беспроводного датчика" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsDetectorsBatteryRestoreSms(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Per-zone entry with IsMonitoringEvent false and no smart-home mapping. It is
                // paired with the group-wide restore entry.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_POWER_RESTORE,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_POWER_RESTORE,
                        (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsMonitoringEvent = false
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список событий связанных с потерей связью беспроводного датчика.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsDetectorsCommunicationLostMonitoring(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // Group-wide counterpart of EventsDetectorsCommunicationLostSms. It is keyed by
            // FailureCommonItems.WirelessDetectors rather than a zone number.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Functions.StripMarks(Resource.MonitorEventEvent_INPUT_LOST, true),
                DeviceEvent =
                    new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_LOST,
                        (byte)FailureCommonItems.WirelessDetectors),
                IsSmsNotificationEvent = false,
                IsGroupEvent = true
            });

            return result;
        }

        /// <summary>
        /// Получает список событий связанных с восстановлением связи беспроводного датчика.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsDetectorsCommunicationRestoreMonitoring(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // Group-wide counterpart of EventsDetectorsCommunicationRestoreSms. It is keyed by
            // FailureCommonItems.WirelessDetectors rather than a zone number.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Functions.StripMarks(Resource.MonitorEventEvent_INPUT_RESTORE, true),
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_RESTORE,
                    (byte)FailureCommonItems.WirelessDetectors),
                IsSmsNotificationEvent = false,
                IsGroupEvent = true
            });

            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Потерян беспроводной датчик" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsDetectorsCommunicationLostSms(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Per-zone entry with IsMonitoringEvent false and no smart-home mapping. It is
                // paired with the group-wide communication-lost entry.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_LOST,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_LOST,
                        (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsMonitoringEvent = false
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Обнаружен беспроводной датчик" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsDetectorsCommunicationRestoreSms(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // Per-zone entry with IsMonitoringEvent false and no smart-home mapping. It is
                // paired with the group-wide communication-restore entry.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_RESTORE,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.INPUT_RESTORE,
                        (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsMonitoringEvent = false
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Постановка под охрану раздела" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsPartitionsFullArm(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                // Partitions use a 0-based device index but a 1-based smart-home Detail. The first
                // partition is index 0 with Detail "1". Zones and outputs use the same 1-based
                // number in both places. Full arming is sent to smart home as PARTITION_ARM_AWAY.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM_FULL,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.PARTITION_ARM_FULL, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.Partition,
                    SmartHomeCpxEvent = new CpxEvent { Name = "PARTITION_ARM_AWAY", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Постановка под охрану раздела по периметру" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsPartitionsArmStay(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                // Same split as full arming: device index i, smart-home Detail i + 1.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM_STAY,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.PARTITION_ARM_STAY, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.Partition,
                    SmartHomeCpxEvent = new CpxEvent { Name = "PARTITION_ARM_STAY", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Постановка под охрану раздела в режиме ночь" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsPartitionsArmSleep(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                // Night arming is matched on DEVICE_ARM_SLEEP rather than a PARTITION_ type, and
                // is sent to smart home as PARTITION_ARM_NIGHT. Uses the same 0-based index and
                // 1-based Detail split.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM_NIGHT,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.DEVICE_ARM_SLEEP, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.Partition,
                    SmartHomeCpxEvent = new CpxEvent { Name = "PARTITION_ARM_NIGHT", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }


        /// <summary>
        /// Получает список информационных событий "Снятие с охраны раздела" для передачи менеджеру событий.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsPartitionsDisarming(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                // Disarming is matched on DEVICE_DISARM rather than a PARTITION_ type. Uses the
                // same 0-based index and 1-based Detail split.
                MonitoringEventModelBase monitoringEvent = new CpxMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_DISARM,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.DEVICE_DISARM, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.Partition,
                    SmartHomeCpxEvent = new CpxEvent { Name = "PARTITION_DISARM", Detail = (i + 1).ToString() }
                };
                result.Add(monitoringEvent);
            }
            return result;
        }

        /// <summary>
        /// Получает список событий относящихся к периферии.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsPeripheralsGroup(ICpxDevice device)
        {
            // Empty by default, so no peripheral events exist unless overridden.
            return new List<MonitoringEventModelBase>();
        }

        /// <summary>
        /// Получает список событий заданного типа для периферийных устройств.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsPheripherals(ICpxDevice device, MonitoringEventType eventType,
            string KeypadEventName, string ControllerEventName, string SirenEventName, bool indexOnlyNotNullEvents = false)
        {
            // Builds one event per peripheral slot and numbers them with a single running device
            // index. Wired keypads come first, then one controller slot, then one slot per
            // wireless output. For example, with 2 wired keypads, 3 wireless outputs and all three
            // names given, the keypads get 0 and 1, the controller gets 2, and the sirens get 3, 4
            // and 5.
            var result = new List<MonitoringEventModelBase>();
            // The byte index is shared by all three blocks, so each block starts where the
            // previous one ended. Reordering or removing a block shifts every index that follows
            // it.
            var index = (byte)0;
            if (KeypadEventName != null)
            {
                for (var i = 0; i < device.Counts.WiredKeypads; i++)
                {
                    // The initializer assigns Name before DeviceEvent, so both read the index
                    // before the increment. The first keypad gets "K1" in place of "{1}" and
                    // device index 0, so the name number is always one above the device index.
                    result.Add(new CpxMonitoringEventModel
                    {
                        Name = KeypadEventName.Replace("{1}", "K" + (index + 1).ToString()),
                        DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(eventType, index++),
                        IsMonitoringEvent = false
                    });
                }
            }
            else if (!indexOnlyNotNullEvents)
            {
                // With no keypad name, the index skips three keypad slots unless
                // indexOnlyNotNullEvents is set. Example with 2 wireless outputs and the flag
                // false: controller 3, sirens 4 and 5. With the flag true: controller 0, sirens 1
                // and 2. When a keypad name is given, no padding is added, and the controller
                // follows the last keypad directly.
                index += 3;
            }

            // The controller event is produced only when its name is given and the device has at
            // least one wireless output. Otherwise only its slot is reserved, and only when the
            // flag is false.
            if (ControllerEventName != null && device.Counts.WirelessOutputs > 0)
            {
                result.Add(new CpxMonitoringEventModel
                {
                    Name = ControllerEventName,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(eventType, index++),
                    IsMonitoringEvent = false
                });
            }
            else if (!indexOnlyNotNullEvents)
            {
                // Keeps the controller slot so siren indexes are the same whether or not the
                // controller event is produced.
                index++;
            }

            // Sirens do not depend on the flag; one entry is made per wireless output. Their names
            // carry no number, so entries of this block differ only by device index.
            for (var i = 0; i < device.Counts.WirelessOutputs; i++)
            {
                result.Add(new CpxMonitoringEventModel
                {
                    Name = SirenEventName,
                    DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(eventType, index++),
                    IsMonitoringEvent = false
                });
            }
            // Every entry built here has IsMonitoringEvent false and no smart-home mapping.
            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Потерян RS-485 периферии" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsPheripheralCommunicationLost(ICpxDevice device)
        {
            // All three names are given and the flag keeps its default. So keypads start at index
            // 0, and the controller follows directly after the last keypad.
            return EventsPheripherals(device, MonitoringEventType.PERIPHERAL_LOST,
                Resource.MonitorEventEvent_PERIPHERAL_LOST, Resource.MonitorEventEvent_CONTROLLER_LOST, Resource.MonitorEventEvent_SIREN_LOST);
        }

        /// <summary>
        /// Получает список информационных событий "Возобновление RS-485 периферии" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsPheripheralCommunicationRestore(ICpxDevice device)
        {
            // Uses the same index layout as the communication-lost list, so a peripheral has the
            // same device index for lost and return. Only the event type and names differ.
            return EventsPheripherals(device, MonitoringEventType.PERIPHERAL_RETURN,
                Resource.MonitorEventEvent_PERIPHERAL_RETURN, Resource.MonitorEventEvent_CONTROLLER_RETURN, Resource.MonitorEventEvent_SIREN_RETURN);
        }

        /// <summary>
        /// Получает список информационных событий "Начало вскрытия RS-485 периферии" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsPeripheralTamperBegin(ICpxDevice device)
        {
            // Same index layout as the communication lists, so tamper events for a peripheral use
            // the same device index as its lost and return events.
            return EventsPheripherals(device, MonitoringEventType.PERIPHERAL_TAMPER,
                Resource.MonitorEventEvent_PERIPHERAL_TAMPER, Resource.MonitorEventEvent_CONTROLLER_TAMPER, Resource.MonitorEventEvent_SIREN_TAMPER);
        }

        /// <summary>
        /// Получает список информационных событий "Окончание вскрытия RS-485 периферии" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsPeripheralTamperRestore(ICpxDevice device)
        {
            // Same index layout as the tamper-begin list; only the event type and names differ.
            return EventsPheripherals(device, MonitoringEventType.PERIPHERAL_TAMPER_RESTORE,
                Resource.MonitorEventEvent_PERIPHERAL_TAMPER_RESTORE, Resource.MonitorEventEvent_CONTROLLER_TAMPER_RESTORE,
                Resource.MonitorEventEvent_SIREN_TAMPER_RESTORE);
        }

        /// <summary>
        /// Получает список информационных событий "Тревога KM-PRO" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsKeypadAlarms(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // All keypad alarms share KEYPAD_ALARM and differ only in the second argument. A new
            // entry needs a value not already used here. The list order does not follow those
            // values.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_KEYPAD_ALARM_BURGLARY,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.KEYPAD_ALARM, 0),
                SmartHomeCpxEvent = new CpxEvent { Name = "KEYPAD_ALARM", Detail = "PANIC_BEGIN" }
            });

            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_KEYPAD_ALARM_FIRE,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.KEYPAD_ALARM, 10),
                SmartHomeCpxEvent = new CpxEvent { Name = "KEYPAD_ALARM", Detail = "FIRE_BEGIN" }
            });

            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_KEYPAD_ALARM_FIRE_END,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.KEYPAD_ALARM, 40),
                SmartHomeCpxEvent = new CpxEvent { Name = "KEYPAD_ALARM", Detail = "FIRE_END" }
            });

            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_KEYPAD_ALARM_HELP,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.KEYPAD_ALARM, 20),
                SmartHomeCpxEvent = new CpxEvent { Name = "KEYPAD_ALARM", Detail = "MEDICAL_BEGIN" }
            });

            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_KEYPAD_ALARM_SILENT,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.KEYPAD_ALARM, 30),
                SmartHomeCpxEvent = new CpxEvent { Name = "KEYPAD_ALARM", Detail = "SILENT_ALARM_BEGIN" }
            });

            // Duress is ACCESS_CODE with index 1. EventsInformation uses ACCESS_CODE with index 0
            // for an invalid code, so the two lists must keep distinct indexes for this type.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_ACCESS_CODE_DURESS,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.ACCESS_CODE, 1),
                SmartHomeCpxEvent = new CpxEvent { Name = "ACCESS_CODE", Detail = "DURES" }
            });

            return result;
        }

        /// <summary>
        /// Получает список информационных событий "AUX выходы" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsAuxOutputs(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // Index 0 is the DP output, sent with Detail "KPOUT". Indexes 1 and 2 are AUX1 and
            // AUX2, and their names replace "{1}" with the same number as the index.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_POWER_OUT_FAILURE_DP,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.POWER_OUT_FAILURE, 0),
                SmartHomeCpxEvent = new CpxEvent { Name = "POWER_OUT_FAILURE", Detail = "KPOUT" }
            });
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_POWER_OUT_RESTORE_DP,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.POWER_OUT_RESTORE, 0),
                SmartHomeCpxEvent = new CpxEvent { Name = "POWER_OUT_RESTORE", Detail = "KPOUT" }
            });
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_POWER_OUT_FAILURE.Replace("{1}", "1"),
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.POWER_OUT_FAILURE, 1),
                SmartHomeCpxEvent = new CpxEvent { Name = "POWER_OUT_FAILURE", Detail = "AUX1" }
            });
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_POWER_OUT_RESTORE.Replace("{1}", "1"),
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.POWER_OUT_RESTORE, 1),
                SmartHomeCpxEvent = new CpxEvent { Name = "POWER_OUT_RESTORE", Detail = "AUX1" }
            });
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_POWER_OUT_FAILURE.Replace("{1}", "2"),
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.POWER_OUT_FAILURE, 2),
                SmartHomeCpxEvent = new CpxEvent { Name = "POWER_OUT_FAILURE", Detail = "AUX2" }
            });
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_POWER_OUT_RESTORE.Replace("{1}", "2"),
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.POWER_OUT_RESTORE, 2),
                SmartHomeCpxEvent = new CpxEvent { Name = "POWER_OUT_RESTORE", Detail = "AUX2" }
            });

            return result;
        }

        /// <summary>
        /// Получает список информационных событий "Тревоги от кнопок брелоков KeyFab и KeyFobPlus" для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected List<MonitoringEventModelBase> EventsKeyswitchAlarms(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // Keyswitch alarms share KEYSWITCH_ALARM and differ by index 0, 1 and 2. This list is
            // not virtual, unlike the other two lists in the emergency group.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_KEYSWITCH_ALARM,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.KEYSWITCH_ALARM, 0),
                SmartHomeCpxEvent = new CpxEvent { Name = "KEYSWITCH", Detail = "ALARM" }
            });

            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_KEYSWITCH_ALARM_SILENT,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.KEYSWITCH_ALARM, 1),
                SmartHomeCpxEvent = new CpxEvent { Name = "KEYSWITCH", Detail = "SILENT_ALARM" }
            });

            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_KEYSWITCH_ALARM_HELP,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.KEYSWITCH_ALARM, 2),
                SmartHomeCpxEvent = new CpxEvent { Name = "KEYSWITCH", Detail = "MEDICAL" }
            });

            return result;
        }

        /// <summary>
        /// Получает список событий связанных с состояниями приемно-контрольного прибора.
        /// </summary>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsControlPanelState(ICpxDevice device)
        {
            // Entries are created in one order and added in another. Only the Add calls at the end
            // fix the order of the returned list.
            var result = new List<MonitoringEventModelBase>();

            // SIM2 failure and the switch to SIM2 are grouped as GSM and have no NameGrouped. The
            // SIM1 entries further down use the SIM group and carry NameGrouped.
            var GsmFailureBegin = new CpxMonitoringEventModel();
            GsmFailureBegin.Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__SIM_2;
            GsmFailureBegin.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.FAILURE_BEGIN,
                (byte)FailureDeviceItems.SIM_2);
            GsmFailureBegin.MonitoringGroupType = MonitoringGroupType.GSM;
            GsmFailureBegin.SmartHomeCpxEvent = new CpxEvent { Name = "FAILURE", Detail = "SIM2" };
            var GsmFailureEnd = new CpxMonitoringEventModel();
            GsmFailureEnd.Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__SIM_2;
            GsmFailureEnd.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.FAILURE_END,
                (byte)FailureDeviceItems.SIM_2);
            GsmFailureEnd.MonitoringGroupType = MonitoringGroupType.GSM;
            GsmFailureEnd.SmartHomeCpxEvent = new CpxEvent { Name = "FAILURE_END", Detail = "SIM2" };
            var UsingSim2 = new CpxMonitoringEventModel();
            UsingSim2.Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__DUALSIM_SWITCH_TO_SIM2;
            UsingSim2.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                (byte)Notifications.DUALSIM_SWITCH_TO_SIM2);
            UsingSim2.MonitoringGroupType = MonitoringGroupType.GSM;
            UsingSim2.SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "USING_SIM2" };
            // Modem reset, the FIFO and time-lost notifications and the service entries get no
            // MonitoringGroupType, so they keep the model's default.
            var ResetModem = new CpxMonitoringEventModel();
            ResetModem.Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__MODEM_RESET;
            ResetModem.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                (byte)Notifications.MODEM_RESET);
            ResetModem.SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "MODEM_RESET" };
            var FifoFailure = new CpxMonitoringEventModel();
            FifoFailure.Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIFO_FAILURE;
            FifoFailure.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                (byte)Notifications.FIFO_FAILURE);
            FifoFailure.SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "FIFO_FAILURE" };
            var FifoOverflow = new CpxMonitoringEventModel();
            FifoOverflow.Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIFO_OVERFLOW;
            FifoOverflow.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                (byte)Notifications.FIFO_OVERFLOW);
            FifoOverflow.SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "FIFO_OVERFLOW" };
            var TimeLost = new CpxMonitoringEventModel();
            TimeLost.Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_LOST;
            TimeLost.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                (byte)Notifications.TIME_LOST);
            TimeLost.SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "TIME_LOST" };
            // Panel service mode uses SERVICE_BEGIN and SERVICE_END with
            // ServiceDeviceItems.SERVICE, and is sent to smart home as STATE_BEGIN and STATE_END.
            var ServiceBegin = new CpxMonitoringEventModel();
            ServiceBegin.Name = Resource.MonitorEventEvent_SERVICE_BEGIN;
            ServiceBegin.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.SERVICE_BEGIN,
                (byte)ServiceDeviceItems.SERVICE);
            ServiceBegin.SmartHomeCpxEvent = new CpxEvent { Name = "STATE_BEGIN", Detail = "SERVICE" };
            var ServiceEnd = new CpxMonitoringEventModel();
            ServiceEnd.Name = Resource.MonitorEventEvent_SERVICE_END;
            ServiceEnd.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.SERVICE_END,
                (byte)ServiceDeviceItems.SERVICE);
            ServiceEnd.SmartHomeCpxEvent = new CpxEvent { Name = "STATE_END", Detail = "SERVICE" };
            var GsmSim1FailureBegin = new CpxMonitoringEventModel();
            GsmSim1FailureBegin.Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__SIM_1;
            GsmSim1FailureBegin.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.FAILURE_BEGIN,
                (byte)FailureDeviceItems.SIM_1);
            GsmSim1FailureBegin.MonitoringGroupType = MonitoringGroupType.SIM;
            // Besides their own Name, the SIM1 entries carry a grouped name: SIM failure, SIM
            // failure end, or dual-SIM switch.
            GsmSim1FailureBegin.NameGrouped = Resource.MonitorEventEvent_SIM_FAILURE;
            GsmSim1FailureBegin.SmartHomeCpxEvent = new CpxEvent { Name = "FAILURE", Detail = "SIM1" };
            var GsmSim1FailureEnd = new CpxMonitoringEventModel();
            GsmSim1FailureEnd.Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__SIM_1;
            GsmSim1FailureEnd.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.FAILURE_END,
                (byte)FailureDeviceItems.SIM_1);
            GsmSim1FailureEnd.MonitoringGroupType = MonitoringGroupType.SIM;
            GsmSim1FailureEnd.NameGrouped = Resource.MonitorEventEvent_SIM_FAILURE_END;
            GsmSim1FailureEnd.SmartHomeCpxEvent = new CpxEvent { Name = "FAILURE_END", Detail = "SIM1" };
            var UsingSim1 = new CpxMonitoringEventModel();
            UsingSim1.Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__DUALSIM_SWITCH_TO_SIM1;
            UsingSim1.DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                (byte)Notifications.DUALSIM_SWITCH_TO_SIM1);
            UsingSim1.MonitoringGroupType = MonitoringGroupType.SIM;
            UsingSim1.NameGrouped = Resource.MonitorEventEvent_DUALSIM_SWITCH;
            UsingSim1.SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "USING_SIM1" };
            // Resulting order: modem reset, FIFO failure, FIFO overflow, time lost, service begin
            // and end, SIM1 failure begin and end, SIM2 failure begin and end, switch to SIM1,
            // switch to SIM2.
            result.Add(ResetModem);
            result.Add(FifoFailure);
            result.Add(FifoOverflow);
            result.Add(TimeLost);
            result.Add(ServiceBegin);
            result.Add(ServiceEnd);
            result.Add(GsmSim1FailureBegin);
            result.Add(GsmSim1FailureEnd);
            result.Add(GsmFailureBegin);
            result.Add(GsmFailureEnd);
            result.Add(UsingSim1);
            result.Add(UsingSim2);
            return result;
        }

        /// <summary>
        /// Получает список событий, связанных с соединением с центром монитринга.
        /// </summary>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // TIME_UPDATE is sent to smart home as TIME_UPDATE_OLD.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                    (byte)Notifications.TIME_UPDATE),
                SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "TIME_UPDATE_OLD" }
            });
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                    (byte)Notifications.CONFIGURATION_CHANGED),
                SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "CONFIG_CHANGED" }
            });
            // The GSM watchdog has no smart-home mapping, unlike the other entries in this list.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                    (byte)Notifications.GSM_WATCHDOG)
            });
            // The GPRS watchdog name is matched on Notifications.CELLULAR_WATCHDOG and sent to
            // smart home as CELLULAR_WATCHDOG.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                                    (byte)Notifications.CELLULAR_WATCHDOG),
                SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "CELLULAR_WATCHDOG" }
            });

            // Jamming reuses SERVICE_BEGIN and SERVICE_END with ServiceDeviceItems.JAMMING.
            // EventsControlPanelState uses the same event types with ServiceDeviceItems.SERVICE,
            // so the item value is the only thing that separates the two.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_STATE_BEGIN__States__JAMMING,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.SERVICE_BEGIN,
                                    (byte)ServiceDeviceItems.JAMMING),
                SmartHomeCpxEvent = new CpxEvent { Name = "STATE_BEGIN", Detail = "JAMMING" }
            });

            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_STATE_END__States__JAMMING,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.SERVICE_END,
                    (byte)ServiceDeviceItems.JAMMING),
                SmartHomeCpxEvent = new CpxEvent { Name = "STATE_END", Detail = "JAMMING" }
            });
            return result;
        }

        /// <summary>
        /// Получает список информационных событий для передачи менеджеру событий.
        /// </summary>
        /// <returns></returns>
        protected virtual List<MonitoringEventModelBase> EventsInformation(ICpxDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // All three information entries have IsSmsNotificationEvent false.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__STARTUP,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                    (byte)Notifications.STARTUP),
                IsSmsNotificationEvent = false,
                SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "STARTUP" }
            });
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.NOTIFICATION,
                    (byte)Notifications.CLIP),
                IsSmsNotificationEvent = false,
                SmartHomeCpxEvent = new CpxEvent { Name = "NOTIFICATION", Detail = "CLIP" }
            });
            // ACCESS_CODE index 0 is the invalid code. Index 1 is taken by duress in
            // EventsKeypadAlarms.
            result.Add(new CpxMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_ACCESS_CODE_INVALID,
                DeviceEvent = new Domain.Monitoring.MonitoringEvent.MonitoringEventBase(MonitoringEventType.ACCESS_CODE, 0),
                IsSmsNotificationEvent = false,
                SmartHomeCpxEvent = new CpxEvent { Name = "ACCESS_CODE", Detail = "BAD_CODE" }
            });
            return result;
        }

        #endregion

        #endregion
        #endregion
    }
}
