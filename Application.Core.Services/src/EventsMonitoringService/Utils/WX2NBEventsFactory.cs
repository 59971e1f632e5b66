/*
 * Assembles, for one transmitter device, a catalogue of selectable monitoring events arranged into
 * named groups and sub-groups. GetEvents first checks that the device is an ITransmitterDevice,
 * then calls one Get...Group method per category. Each of those starts its own
 * EventsGroupsBuilder, fills it from a matching Events... method and returns the built list, which
 * the outer builder collects through AddGroups. Input, output and partition events come from loops
 * over the counts in device.Counts, while the other categories are fixed lists. The class keeps no
 * state between calls, so every call builds fresh models; the virtual members let a subclass
 * change texts or event lists while keeping the same group layout.
 */
using System;
using System.Collections.Generic;


using Application.Core.Domain.Device;
using Application.Core.Models;
using Application.Core.Resources;
using Application.Core.Domain.MonitoringEvent;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Domain.Monitoring.MonitoringEvent;


namespace Application.Core.Services.EventsMonitoringService.Utils
{
    public class WX2NBEventsFactory : IEventsFactory
    {
        /// <summary>
        /// Group descriptions are virtual properties read each time a group is built, so an
        /// override changes the text for that group without touching its events.
        /// </summary>
        protected virtual string InputsOnOffGroupDescription => Resource.EventsGroupDescription_OnOff_Lock_Tamper;
        /// <summary>
        /// The outputs group name is the only group name that can be overridden; every other group
        /// name is read directly from Resource inside its Get...Group method.
        /// </summary>
        protected virtual string OutputsEventsGroupName  => Resource.OutputsEventsGroup;       
        protected virtual string OutputsEventsGroupDescription => Resource.OutputsTransmitterEventsGroupDescription;
        protected virtual string TransmitterPowerEventsGroupDescription => Resource.Wx2nbTransmitterPowerEventsGroupDescription;
        protected virtual string PartitionEventsGroupDescription => Resource.PartitionEventsGroupDescription;
        protected virtual string PhoneLineEventsGroupDescription => Resource.PhoneLineWithoutPstnEventsGroupDescription;
        protected virtual string TransmitterStatesEventsGroupDescription => Resource.TransmitterStatesWithOneSimCardGroupDescription;
        protected virtual string CommunicationWithMonitoringCenterEventsGroupDescription => Resource.Wx2nbCommunicationWithMonitoringCenterEventsGroupDescription;
        protected virtual string InformationEventsGroupDescription => Resource.Wx2nbTransmitterInformationEventsGroupDescription;

        public DeviceType Type => DeviceType.WX2NB;

        /// <summary>
        /// Gives null rather than an empty model for a device that is not a transmitter, so every
        /// caller has to handle a null result.
        /// </summary>
        public MonitoringEventGroupsModel GetEvents(IDevice device)
        {
            // The as-cast yields null instead of throwing, both for other device kinds and for a
            // null device, and the check below catches both cases.
            ITransmitterDevice transmitterDevice = device as ITransmitterDevice;

            if (transmitterDevice == null)
                return null;

            // Groups are appended in this fixed order. Each argument is fully built by its own
            // builder before it is passed to AddGroups, and Build runs only after all eight
            // categories have been added.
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
        /// Unlike the input, output and partition groups, this group has no sub-groups; its events
        /// are added as one flat list.
        /// </summary>
        private ICollection<MonitoringEventGroupModel> GetPhoneLineEventsGroup(ITransmitterDevice transmitterDevice)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.PhoneLine, PhoneLineEventsGroupDescription)
                .AddEvents(EventsPhoneLine(transmitterDevice))
                .Build();
        }
        
        private List<MonitoringEventModelBase> EventsPhoneLine(ITransmitterDevice transmitterDevice)
        {
            var result = new List<MonitoringEventModelBase>();

            // The TIMEOUT names pair with STATE_TIMER_ARM and the UPDATE names pair with
            // STATE_TIMER_DISARM. Both OFFHOOK and OFFHOOK_IDLE get one of each, which gives four
            // events. An event is identified by its type together with its byte code, so both
            // parts must change together.
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK,      DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_TIMER_ARM,                     (byte)TimerItemsEnum.OFFHOOK) });
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK,       DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_TIMER_DISARM,                  (byte)TimerItemsEnum.OFFHOOK) });
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK_IDLE, DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_TIMER_ARM,                     (byte)TimerItemsEnum.OFFHOOK_IDLE) });
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK_IDLE,  DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_TIMER_DISARM,                  (byte)TimerItemsEnum.OFFHOOK_IDLE) });

            return result;
        }

        protected List<MonitoringEventGroupModel> GetCommunicationWithMonitoringCenterEventsGroup(ITransmitterDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.CommunicationWithMonitoringCenterEventsGroup, CommunicationWithMonitoringCenterEventsGroupDescription)
                .AddEvents(EventsCommunicationWithMonitoringCenter(device))
                .Build();
        }

        /// <summary>
        /// Virtual, so a subclass can replace the whole list. The group wrapper above stays the
        /// same.
        /// </summary>
        protected virtual List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            // All five notifications share MonitoringEventType.COMMUNICATION and differ only in
            // the byte code taken from NotificationsEnum. That numeric value is therefore what
            // separates them, not the resource name.
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE,                DeviceEvent = new MonitoringEventBase(MonitoringEventType.COMMUNICATION, (byte)NotificationsEnum.TIME_UPDATE),                IsStatusEvent = false });
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGE_START, DeviceEvent = new MonitoringEventBase(MonitoringEventType.COMMUNICATION, (byte)NotificationsEnum.CONFIGURATION_CHANGE_START), IsStatusEvent = false });
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED,      DeviceEvent = new MonitoringEventBase(MonitoringEventType.COMMUNICATION, (byte)NotificationsEnum.CONFIGURATION_CHANGED),      IsStatusEvent = false });
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_UPGRADE_START,     DeviceEvent = new MonitoringEventBase(MonitoringEventType.COMMUNICATION, (byte)NotificationsEnum.FIRMWARE_UPGRADE_START),     IsStatusEvent = false });
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_CHANGED,           DeviceEvent = new MonitoringEventBase(MonitoringEventType.COMMUNICATION, (byte)NotificationsEnum.FIRMWARE_CHANGED),           IsStatusEvent = false });

            // The code here comes from StateGeneral rather than NotificationsEnum, yet it is filed
            // under the same COMMUNICATION type as the notifications above.
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventState__StateGeneral__WIFI_WATCHDOG,                DeviceEvent = new MonitoringEventBase(MonitoringEventType.COMMUNICATION, (byte)StateGeneral.WIFI_WATCHDOG),               IsStatusEvent = false });
            // Loss and restoration of the SERVER bearer use two distinct event types with the same
            // code, so the pair stays matched only while both lines use Bearers.SERVER.
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__SERVER,              DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_LOST,  (byte)Bearers.SERVER),        IsStatusEvent = false });
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__SERVER,           DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_RESTORE,      (byte)Bearers.SERVER),        IsStatusEvent = false });

            return result;
        }




        protected List<MonitoringEventGroupModel> GetInformationEventsGroup(ITransmitterDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.InformationEventsGroup, InformationEventsGroupDescription)
                .AddEvents(EventsInformation(device))
                .Build();
        }

        /// <summary>
        /// Virtual, so a subclass can add entries. Here the list holds only the STARTUP
        /// notification.
        /// </summary>
        protected virtual List<MonitoringEventModelBase> EventsInformation(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            // STARTUP uses the same COMMUNICATION type as the notifications in the communication
            // group. It is told apart from them only by its NotificationsEnum code and by the
            // group it sits in.
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__STARTUP, DeviceEvent = new MonitoringEventBase(MonitoringEventType.COMMUNICATION, (byte)NotificationsEnum.STARTUP), IsStatusEvent = false });

            return result;
        }

        


        #region INPUTS

        protected List<MonitoringEventGroupModel> GetInputsEventsGroup(ITransmitterDevice device)
        {
            // All six sub-groups are added even when the device reports no zones; in that case
            // each one receives an empty list. Every sub-group passes null as its second argument.
            return new EventsGroupsBuilder()
                .AddGroup(Resource.Inputs, InputsOnOffGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_ON_GroupDescription, null, EventsInputsArm(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_OFF_GroupDescription, null, EventsInputsDisarm(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_LOCK, null, EventsInputsLock(device))
                .AddSubGroup(Resource.MonitorEventEvent_INPUT_UNLOCK, null, EventsInputsUnlock(device))                
                .AddSubGroup(Resource.MonitorEventEvent_WIRED_INPUT_TAMPER, null, EventsInputsTamperBegin(device))
                .AddSubGroup(Resource.MonitorEventEvent_WIRED_INPUT_TAMPER_END, null, EventsInputsTamperRestore(device))
                .Build();
        }

        /// <summary>
        /// Zone codes start at 1: loop index i gives code i + 1. External inputs continue the
        /// numbering after the last zone. For example, with Zones = 8 and ExternalInputs = 2, the
        /// codes are 1 to 8, then 9 and 10.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsArm(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            // The byte casts keep only the low eight bits. In the default unchecked context, a
            // computed code of 256 becomes 0 instead of raising an error.
            for (int i = 0; i < device.Counts.Zones; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_INPUT_ON, DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_ON, (byte)(i + 1)), MonitoringGroupType = MonitoringGroupType.Input, IsSkipInitialStateEvent = true });

            // Only the external-input entries set IsStatusEvent to false; the zone entries above
            // leave it unset. Both kinds set IsSkipInitialStateEvent.
            for (int i = 0; i < device.Counts.ExternalInputs; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_INPUT_ON_EXTERNAL, DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_ON, (byte)(device.Counts.Zones + i + 1)), MonitoringGroupType = MonitoringGroupType.Input, IsSkipInitialStateEvent = true, IsStatusEvent = false });

            return result;
        }

        /// <summary>
        /// Only zones get OFF events here, so external inputs appear solely in the ON sub-group.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsDisarm(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            for (int i = 0; i < device.Counts.Zones; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_INPUT_OFF, DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_OFF, (byte)(i + 1)), MonitoringGroupType = MonitoringGroupType.Input, IsSkipInitialStateEvent = true });
            
            return result;
        }

        /// <summary>
        /// Lock uses ZONE_PARTITION_BLOCK with the same 1-based zone codes as the arm events, so
        /// code 3 means the third zone in every input sub-group.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsLock(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            for (int i = 0; i < device.Counts.Zones; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_INPUT_LOCK, DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_PARTITION_BLOCK, (byte)(i + 1)), MonitoringGroupType = MonitoringGroupType.Input, IsStatusEvent = false });
          
            return result;
        }

        /// <summary>
        /// Unlock mirrors lock with ZONE_PARTITION_RESTORE, so each zone's lock and unlock events
        /// share one code.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsUnlock(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            for (int i = 0; i < device.Counts.Zones; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_INPUT_UNLOCK, DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_PARTITION_RESTORE, (byte)(i + 1)), MonitoringGroupType = MonitoringGroupType.Input, IsStatusEvent = false });

            return result;
        }
               
        /// <summary>
        /// Tamper begin and restore cover zones only, again with codes from 1 up to Zones. None of
        /// the lock, unlock or tamper entries set IsSkipInitialStateEvent.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsTamperBegin(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            for (int i = 0; i < device.Counts.Zones; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_INPUT_TAMPER, DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_TAMPER, (byte)(i + 1)),   MonitoringGroupType = MonitoringGroupType.Input, IsStatusEvent = false});

            return result;
        }

        /// <summary>
        /// ZONE_TAMPER_RESTORE carries the same code as the matching ZONE_TAMPER event for each
        /// zone.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsTamperRestore(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            for (int i = 0; i < device.Counts.Zones; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_INPUT_TAMPER_RESTORE, DeviceEvent = new MonitoringEventBase(MonitoringEventType.ZONE_TAMPER_RESTORE, (byte)(i + 1)), MonitoringGroupType = MonitoringGroupType.Input, IsStatusEvent = false });

            return result;
        }
        #endregion


        #region OUTPUTS

        /// <summary>
        /// The group name goes through the virtual OutputsEventsGroupName, so a subclass can rename
        /// this group as well as redescribe it.
        /// </summary>
        protected List<MonitoringEventGroupModel> GetOutputsEventsGroup(ITransmitterDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(OutputsEventsGroupName, OutputsEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_ON,  null, EventsOutputsOn(device))
                .AddSubGroup(Resource.MonitorEventEvent_OUTPUT_OFF, null, EventsOutputsOff(device))
                .Build();

        }

        /// <summary>
        /// Output codes start at 0: the byte loop counter is passed directly as the code. With
        /// WiredOutputs = 3, the codes are 0, 1 and 2. Zone codes start at 1, so the two numbering
        /// schemes must not be mixed.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsOutputsOn(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            // Every output entry sets IsOutputControlEvent to false and uses the OUTPUT_ON_INFO
            // type.
            for (byte i = 0; i < device.Counts.WiredOutputs; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_OUTPUT_ON, DeviceEvent = new MonitoringEventBase(MonitoringEventType.OUTPUT_ON_INFO, i), MonitoringGroupType = MonitoringGroupType.Output, IsOutputControlEvent = false });

            return result;
        }

        /// <summary>
        /// Mirrors EventsOutputsOn with OUTPUT_OFF_INFO, so the ON and OFF events for one output
        /// carry the same code.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsOutputsOff(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            for (byte i = 0; i < device.Counts.WiredOutputs; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_OUTPUT_OFF, DeviceEvent = new MonitoringEventBase(MonitoringEventType.OUTPUT_OFF_INFO, i), MonitoringGroupType = MonitoringGroupType.Output, IsOutputControlEvent = false });

            return result;
        }


        #endregion


        #region Partition events

        /// <summary>
        /// Only arm and disarm sub-groups exist. Both are added even when Partitions is zero, in
        /// which case they are empty.
        /// </summary>
        protected List<MonitoringEventGroupModel> GetPartitionEventsGroup(ITransmitterDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.PartitionEventsGroup, PartitionEventsGroupDescription)
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_ARM,      null, EventsPartitionsFullArm(device))
                .AddSubGroup(Resource.MonitorEventEvent_PARTITION_DISARM,   null, EventsPartitionsDisarming(device))
                .Build();

        }

        /// <summary>
        /// Partition codes start at 0. For example, Partitions = 4 gives codes 0 to 3, unlike the
        /// 1-based zone codes in the inputs group.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsPartitionsFullArm(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            // PARTITION_ARM_FROM_PANEL is the only arm type listed, and every entry sets
            // IsSkipInitialStateEvent.
            for (int i = 0; i < device.Counts.Partitions; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_PARTITION_ARM, DeviceEvent = new MonitoringEventBase(MonitoringEventType.PARTITION_ARM_FROM_PANEL, (byte) i), MonitoringGroupType = MonitoringGroupType.Partition, IsSkipInitialStateEvent = true });

            return result;
        }

        protected List<MonitoringEventModelBase> EventsPartitionsDisarming(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            // Uses the same 0-based codes as the arm events, so one code refers to one partition
            // in both sub-groups.
            for (int i = 0; i < device.Counts.Partitions; i++)
                result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_PARTITION_DISARM, DeviceEvent = new MonitoringEventBase(MonitoringEventType.PARTITION_DISARM_FROM_PANEL, (byte)i), MonitoringGroupType = MonitoringGroupType.Partition, IsSkipInitialStateEvent = true });

            return result;
        }

        #endregion

        
        #region Control panel events

        /// <summary>
        /// A flat group holding a single begin and end pair for the power fault.
        /// </summary>
        protected List<MonitoringEventGroupModel> GetControlPanelPowerEventsGroup(ITransmitterDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.TransmitterPowerEventsGroup, TransmitterPowerEventsGroupDescription)
                .AddEvents(EventsControlPanelPower(device))
                .Build();
        }

        private List<MonitoringEventModelBase> EventsControlPanelPower(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            // STATE_BEGIN and STATE_END with the FailItems.POWER code form the start and end of
            // one fault. Both set IsSkipInitialStateEvent, as the input and partition arm and
            // disarm entries do.
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__POWER,                                            DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_BEGIN,    (byte)FailItems.POWER), IsSkipInitialStateEvent = true });
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__POWER,                                              DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_END,      (byte)FailItems.POWER), IsSkipInitialStateEvent = true });

            return result;
        }
        #endregion

        #region Control panel states

        /// <summary>
        /// Private, while the event list behind it is virtual, so a subclass can change the states
        /// but not the group name or structure.
        /// </summary>
        private List<MonitoringEventGroupModel> GetControlPanelStatesEventsGroup(ITransmitterDevice device)
        {
            return new EventsGroupsBuilder()
                .AddGroup(Resource.TransmitterStatesEventsGroup, TransmitterStatesEventsGroupDescription)
                .AddEvents(EventsControlPanelState(device))
                .Build();
        }

        protected virtual List<MonitoringEventModelBase> EventsControlPanelState(ITransmitterDevice device)
        {
            List<MonitoringEventModelBase> result = new List<MonitoringEventModelBase>();

            // STATE_GENERAL marks the start of service and STATE_GENERAL_CLEAR its end, both with
            // the StateGeneral.SERVICE code. The same StateGeneral enum also supplies
            // WIFI_WATCHDOG under the COMMUNICATION type, so an event is identified by its type
            // and code together.
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_SERVICE_BEGIN,                                 DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_GENERAL,             (byte)StateGeneral.SERVICE),                                   IsStatusEvent = false });
            result.Add(new TransmitterMonitoringEventModel() { Name = Resource.MonitorEventEvent_SERVICE_END,                                   DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_GENERAL_CLEAR,       (byte)StateGeneral.SERVICE),                                   IsStatusEvent = false });
            
            return result;
        }



        #endregion

    }
}
