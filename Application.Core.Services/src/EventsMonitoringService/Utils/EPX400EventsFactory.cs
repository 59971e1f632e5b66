namespace Application.Core.Services.EventsMonitoringService.Utils
{
    using System.Collections.Generic;
    using Application.Core.Domain.Device;
    using Application.Core.Domain.Monitoring.MonitoringEvent;
    using Application.Core.Domain.MonitoringEvent;
    using Application.Core.Models;
    using Application.Core.Models.MonitoringEvent;
    using Application.Core.Resources;
    using DeviceType = Domain.Device.DeviceType;

    /// <summary>
    /// Builds the EPX400 event catalogue. Group descriptions and most event lists are virtual, so a
    /// related device can derive from this factory and replace only its text or lists. Type reports
    /// which device type the catalogue is for; a derived factory overrides it to report its own.
    /// </summary>
    public class EPX400EventsFactory : IEventsFactory
    {
        /// <summary>
        /// Group text sits behind virtual properties so a derived factory can change the wording
        /// without rebuilding the event lists.
        /// </summary>
        protected virtual string InputsOnOffGroupDescription => Resource.EventsGroupDescription_OnOff_Lock_Tamper;

        protected virtual string OutputsEventsGroupName => Resource.OutputsEventsGroup;

        protected virtual string OutputsEventsGroupDescription
            => Resource.OutputsTransmitterEventsGroupDescription;

        protected virtual string TransmitterPowerEventsGroup => Resource.TransmitterPowerEventsGroup;

        protected virtual string TransmitterPowerEventsGroupDescription =>
            Resource.TransmitterPowerAndBatteryEventsGroupDescription;

        protected virtual string PartitionEventsGroupDescription => Resource.PartitionEventsGroupDescription;

        protected virtual string PhoneLineEventsGroupDescription => Resource.PhoneLineEventsGroupDescription;

        /// <summary>
        /// Only the description is virtual here; the group name and the state list come from
        /// elsewhere.
        /// </summary>
        protected virtual string TransmitterStatesEventsGroupDescription =>
            Resource.TransmitterStatesWithOneSimCardGroupDescription;

        protected virtual string CommunicationWithMonitoringCenterEventsGroupDescription =>
            Resource.CommunicationWithMonitoringCenterEventsGroupDescription;

        protected virtual string InformationEventsGroupDescription => Resource.TransmitterInformationEventsGroupDescription;

        /// <summary>
        /// Virtual so each derived factory reports its own device type instead of EPX400.
        /// </summary>
        public virtual DeviceType Type => DeviceType.EPX400;

        /// <summary>
        /// Returns null, not an exception, for any device that is not an ITransmitterDevice; the
        /// pattern test also fails on null, so a null device gives null too. Callers must check the
        /// result.
        /// </summary>
        public MonitoringEventGroupsModel GetEvents(IDevice device)
        {
            if (!(device is ITransmitterDevice transmitterDevice))
                return null;

            // Each Get*Group call builds its groups with its own builder, and this outer builder
            // merges them in the order listed below.
            var builder = new EventsGroupsBuilder();

            return builder
                   .AddGroups(this.GetInputsEventsGroup(transmitterDevice))
                   .AddGroups(this.GetOutputsEventsGroup(transmitterDevice))
                   .AddGroups(this.GetControlPanelPowerEventsGroup(transmitterDevice))
                   .AddGroups(this.GetPartitionEventsGroup(transmitterDevice))
                   .AddGroups(this.GetPhoneLineEventsGroup(transmitterDevice))
                   .AddGroups(this.GetControlPanelStatesEventsGroup(transmitterDevice))
                   .AddGroups(this.GetCommunicationWithMonitoringCenterEventsGroup(transmitterDevice))
                   .AddGroups(this.GetInformationEventsGroup(transmitterDevice))
                   .Build();
        }

        /// <summary>
        /// Both this method and EventsPhoneLine are private. A derived factory can change only the
        /// group description, not the phone-line events.
        /// </summary>
        private ICollection<MonitoringEventGroupModel> GetPhoneLineEventsGroup(
            ITransmitterDevice transmitterDevice)
        {
            var builder = new EventsGroupsBuilder();

            return builder
                   .AddGroup(Resource.PhoneLine, this.PhoneLineEventsGroupDescription)
                   .AddEvents(this.EventsPhoneLine(transmitterDevice))
                   .Build();
        }
        
        /// <summary>
        /// Events are keyed by type plus code, and the codes are shared with other groups.
        /// FAIL_BEGIN/FAIL_END 2 follows the power group's 0 (power) and 1 (battery). TIMER codes 1
        /// and 2 sit beside the timer code 0 in the monitoring-centre group. A new entry needs a
        /// code that is not already taken for its type.
        /// </summary>
        private List<MonitoringEventModelBase> EventsPhoneLine(ITransmitterDevice transmitterDevice)
        {
            var list = new List<MonitoringEventModelBase>();
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__PHONE_LINE,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.FAIL_END, 2)
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__PHONE_LINE,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.FAIL_BEGIN, 2)
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.TIMER_TIMEOUT, 1)
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.TIMER_UPDATE, 1)
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__OFFHOOK_IDLE,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.TIMER_TIMEOUT, 2)
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__OFFHOOK_IDLE,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.TIMER_UPDATE, 2)
            });
            return list;
        }

        /// <summary>
        /// The second description comes from a fixed resource rather than a virtual property, so a
        /// derived factory cannot replace it.
        /// </summary>
        protected List<MonitoringEventGroupModel> GetCommunicationWithMonitoringCenterEventsGroup(
            ITransmitterDevice device)
        {
            var builder = new EventsGroupsBuilder();

            return builder
                   .AddGroup(
                        Resource.CommunicationWithMonitoringCenterEventsGroup,
                        this.CommunicationWithMonitoringCenterEventsGroupDescription,
                        Resource.WatchdogCommunicationWithMonitoringCenterEventsGroupDescription)
                   .AddEvents(this.EventsCommunicationWithMonitoringCenter(device))
                   .Build();
        }

        /// <summary>
        /// NOTIFICATION codes used in this catalogue are 1, 4, 6, 7, 15, 16, 17 and 26 here, plus 0
        /// and 5 in the information group. STATE_BEGIN/STATE_END use 2 and 8 here and 9 in the
        /// states group. Check both groups before adding or overriding a code.
        /// </summary>
        protected virtual List<MonitoringEventModelBase> EventsCommunicationWithMonitoringCenter(
            ITransmitterDevice device)
        {
            var list = new List<MonitoringEventModelBase>();
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__TIME_UPDATE,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 1),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGE_START,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 15),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CONFIGURATION_CHANGED,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 4),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_UPGRADE_START,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 16),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__FIRMWARE_CHANGED,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 17),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            // These three watchdog entries take their names from state resources but are
            // registered as NOTIFICATION events, with codes 6, 7 and 26.
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventState__StateGeneral__GSM_WATCHDOG,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 6),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventState__StateGeneral__GPRS_WATCHDOG,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 7),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventState__StateGeneral__ETH_WATCHDOG,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 26),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            // The jamming pair does not set IsSkipInitialStateEvent or IsSmsNotificationEvent, so
            // those keep the model's defaults.
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_STATE_BEGIN__States__JAMMING,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_BEGIN, 8),
                IsStatusEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_STATE_END__States__JAMMING,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_END, 8),
                IsStatusEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_FACILITY_LOCK__Locks__SMSLIMIT,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.FACILITY_LOCK, 0),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_FACILITY_UNLOCK__Locks__SMSLIMIT,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.FACILITY_UNLOCK, 0),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_TIMER_TIMEOUT__TimerItems__RS232_TEST,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.TIMER_TIMEOUT, 0)
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_TIMER_UPDATE__TimerItems__RS232_TEST,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.TIMER_UPDATE, 0)
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_STATE_BEGIN__States__IN_DATA_CALL,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_BEGIN, 2),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_STATE_END__States__IN_DATA_CALL,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_END, 2),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            // Bearer codes 0–3 and 6–9 are in use. Each BEARER_LOST has a BEARER_RESTORE with the
            // same code, and the two halves of a pair must keep matching codes.
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__CELLULAR_NETWORK,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_LOST, 0),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__CELLULAR_NETWORK,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_RESTORE, 0),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__GPRS,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_LOST, 1),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__GPRS,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_RESTORE, 1),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__SERVER,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_LOST, 2),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__SERVER,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_RESTORE, 2),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__SMS,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_LOST, 3),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__SMS,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_RESTORE, 3),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__ETHERNET,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_LOST, 6),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__ETHERNET,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_RESTORE, 6),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__2G,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_LOST, 7),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__2G,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_RESTORE, 7),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__3G,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_LOST, 8),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__3G,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_RESTORE, 8),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_LOST__Bearers__4G,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_LOST, 9),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_BEARER_RESTORE__Bearers__4G,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.BEARER_RESTORE, 9),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            return list;
        }

        /// <summary>
        /// Built with its own builder so the group can be merged by GetEvents alongside the others.
        /// </summary>
        protected List<MonitoringEventGroupModel> GetInformationEventsGroup(ITransmitterDevice device)
        {
            var builder = new EventsGroupsBuilder();

            return builder
                   .AddGroup(Resource.InformationEventsGroup, this.InformationEventsGroupDescription)
                   .AddEvents(this.EventsInformation(device))
                   .Build();
        }

        /// <summary>
        /// NOTIFICATION 0 (startup) and 5 are taken here. An override must avoid the notification
        /// codes used in the monitoring-centre group.
        /// </summary>
        protected virtual List<MonitoringEventModelBase> EventsInformation(ITransmitterDevice device)
        {
            var list = new List<MonitoringEventModelBase>();
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__STARTUP,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 0),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.NOTIFICATION, 5),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            return list;
        }

        /// <summary>
        /// Six sub-groups, each with one entry per zone. With zero zones every sub-group gets an
        /// empty list. The virtual description comes first so a derived factory can replace it; the
        /// two following descriptions are fixed resources.
        /// </summary>
        protected List<MonitoringEventGroupModel> GetInputsEventsGroup(ITransmitterDevice device)
        {
            var builder = new EventsGroupsBuilder();

            return builder
                   .AddGroup(Resource.Inputs,
                             this.InputsOnOffGroupDescription,
                             Resource.EventsGroupDescription_OnOff,
                             Resource.EventsGroupDescription_OnOff)
                   .AddSubGroup(
                        Resource.MonitorEventEvent_INPUT_ON_GroupDescription,
                        null,
                        this.EventsInputsArm(device))
                   .AddSubGroup(
                        Resource.MonitorEventEvent_INPUT_OFF_GroupDescription,
                        null,
                        this.EventsInputsDisarm(device))
                   .AddSubGroup(
                        Resource.MonitorEventEvent_INPUT_LOCK,
                        null,
                        this.EventsInputsLock(device))
                   .AddSubGroup(
                        Resource.MonitorEventEvent_INPUT_UNLOCK,
                        null,
                        this.EventsInputsUnlock(device))
                   .AddSubGroup(
                        Resource.MonitorEventEvent_WIRED_INPUT_TAMPER,
                        null,
                        this.EventsInputsTamperBegin(device))
                   .AddSubGroup(
                        Resource.MonitorEventEvent_WIRED_INPUT_TAMPER_END,
                        null,
                        this.EventsInputsTamperRestore(device))
                   .Build();
        }

        /// <summary>
        /// Input numbers start at 1: with Zones = 4 the codes are 1, 2, 3, 4. The byte cast is
        /// unchecked, so with more than 255 zones the 256th input wraps to code 0.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsArm(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                // ON/OFF entries set IsSkipInitialStateEvent, while the lock and tamper entries
                // below set it to false.
                var model = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_ON,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.ON, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsSkipInitialStateEvent = true
                };

                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Numbering must match EventsInputsArm (i + 1) so ON and OFF for the same input share a
        /// code.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsDisarm(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                var model = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_OFF,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.OFF, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsSkipInitialStateEvent = true
                };

                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Lock, unlock and tamper entries set all three flags to false explicitly, unlike ON/OFF.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsLock(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                var model = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_LOCK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_LOCK, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                };

                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Same 1-based codes as EventsInputsLock, so lock and unlock for one input pair up.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsUnlock(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                var model = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_UNLOCK,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_UNLOCK, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                };

                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Same 1-based numbering as the other input lists; the code is the input number.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsTamperBegin(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                var model = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_TAMPER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_TAMPER, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                };

                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Restore codes must match EventsInputsTamperBegin so begin and end for one input pair up.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsInputsTamperRestore(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Zones; i++)
            {
                var model = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_INPUT_TAMPER_RESTORE,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.INPUT_TAMPER_RESTORE, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Input,
                    IsStatusEvent = false,
                    IsSkipInitialStateEvent = false,
                    IsSmsNotificationEvent = false
                };

                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Name and description are both virtual; the two sub-group titles are fixed resources.
        /// </summary>
        protected List<MonitoringEventGroupModel> GetOutputsEventsGroup(ITransmitterDevice device)
        {
            var builder = new EventsGroupsBuilder();

            return builder
                   .AddGroup(this.OutputsEventsGroupName, this.OutputsEventsGroupDescription)
                   .AddSubGroup(
                        Resource.MonitorEventEvent_OUTPUT_ON,
                        null,
                        this.EventsOutputsOn(device))
                   .AddSubGroup(
                        Resource.MonitorEventEvent_OUTPUT_OFF,
                        null,
                        this.EventsOutputsOff(device))
                   .Build();
        }

        /// <summary>
        /// Counts come from WiredOutputs, not Zones. Outputs are 1-based like inputs: WiredOutputs
        /// = 3 gives codes 1, 2, 3. More than 255 outputs wraps the byte code back to 0.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsOutputsOn(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.WiredOutputs; i++)
            {
                var model = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_ON,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.OUTPUT_ON, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    IsOutputControlEvent = false
                };

                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Numbering must match EventsOutputsOn so ON and OFF for one output share a code.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsOutputsOff(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.WiredOutputs; i++)
            {
                var model = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_OUTPUT_OFF,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.OUTPUT_OFF, (byte)(i + 1)),
                    MonitoringGroupType = MonitoringGroupType.Output,
                    IsOutputControlEvent = false
                };

                result.Add(model);
            }

            return result;
        }

        protected List<MonitoringEventGroupModel> GetPartitionEventsGroup(ITransmitterDevice device)
        {
            var builder = new EventsGroupsBuilder();

            return builder
                   .AddGroup(Resource.PartitionEventsGroup, this.PartitionEventsGroupDescription)
                   .AddSubGroup(
                        Resource.MonitorEventEvent_PARTITION_ARM,
                        null,
                        this.EventsPartitionsFullArm(device))
                   .AddSubGroup(
                        Resource.MonitorEventEvent_PARTITION_DISARM,
                        null,
                        this.EventsPartitionsDisarming(device))
                   .Build();
        }

        /// <summary>
        /// Partitions are 0-based, unlike inputs and outputs: Partitions = 2 gives codes 0 and 1.
        /// With more than 256 partitions the byte code wraps, and the 257th reuses 0. Zero
        /// partitions gives an empty list.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsPartitionsFullArm(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                var model = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_ARM,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PARTITION_ARM, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.Partition,
                    IsSkipInitialStateEvent = true
                };

                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Must use the same 0-based numbering as EventsPartitionsFullArm so arm and disarm for one
        /// partition share a code.
        /// </summary>
        protected List<MonitoringEventModelBase> EventsPartitionsDisarming(ITransmitterDevice device)
        {
            var result = new List<MonitoringEventModelBase>();

            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                var model = new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_PARTITION_DISARM,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.PARTITION_DISARM, (byte)i),
                    MonitoringGroupType = MonitoringGroupType.Partition,
                    IsSkipInitialStateEvent = true
                };

                result.Add(model);
            }

            return result;
        }

        protected List<MonitoringEventGroupModel> GetControlPanelPowerEventsGroup(ITransmitterDevice device)
        {
            var builder = new EventsGroupsBuilder();

            return builder
                   .AddGroup(this.TransmitterPowerEventsGroup, this.TransmitterPowerEventsGroupDescription)
                   .AddEvents(this.EventsControlPanelPower(device))
                   .Build();
        }

        /// <summary>
        /// Fail-item codes: 0 is power and 1 is battery. The phone-line group uses 2 with the same
        /// event types, so an override must keep these codes distinct. All four entries set
        /// IsSkipInitialStateEvent.
        /// </summary>
        protected virtual List<MonitoringEventModelBase> EventsControlPanelPower(ITransmitterDevice device)
            => new List<MonitoringEventModelBase>
            {
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__POWER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FAIL_BEGIN, 0),
                    IsSkipInitialStateEvent = true
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__POWER,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FAIL_END, 0),
                    IsSkipInitialStateEvent = true
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_BEGIN__FailItems__BATTERY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FAIL_BEGIN, 1),
                    IsSkipInitialStateEvent = true
                },
                new TransmitterMonitoringEventModel
                {
                    Name = Resource.MonitorEventEvent_FAILURE_END__FailItems__BATTERY,
                    DeviceEvent = new MonitoringEventBase(MonitoringEventType.FAIL_END, 1),
                    IsSkipInitialStateEvent = true
                }
            };

        /// <summary>
        /// Private, but the list it adds comes from the virtual EventsControlPanelState, so a
        /// derived factory can still change the events here.
        /// </summary>
        private List<MonitoringEventGroupModel> GetControlPanelStatesEventsGroup(ITransmitterDevice device)
        {
            var builder = new EventsGroupsBuilder();

            return builder
                   .AddGroup(Resource.TransmitterStatesEventsGroup, this.TransmitterStatesEventsGroupDescription)
                   .AddEvents(this.EventsControlPanelState(device))
                   .Build();
        }

        /// <summary>
        /// STATE_BEGIN/STATE_END 9 is used here. Codes 2 and 8 of the same types are in the
        /// monitoring-centre group, so an override must not reuse them.
        /// </summary>
        protected virtual List<MonitoringEventModelBase> EventsControlPanelState(ITransmitterDevice device)
        {
            var list = new List<MonitoringEventModelBase>();
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_SERVICE_BEGIN,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_BEGIN, 9),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            list.Add(new TransmitterMonitoringEventModel
            {
                Name = Resource.MonitorEventEvent_SERVICE_END,
                DeviceEvent = new MonitoringEventBase(MonitoringEventType.STATE_END, 9),
                IsStatusEvent = false,
                IsSkipInitialStateEvent = false,
                IsSmsNotificationEvent = false
            });
            return list;
        }
    }
}
