using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using Application.Core;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.Outputs;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Editor for one wired output of a transmitter. Row choices are kept in Output or in the rows
    /// and written into the config by UpdateContext. The output activation time is the exception
    /// and is written on every change.
    /// </summary>
    public class WiredOutputTransmitterViewModel : BaseViewModel, ISearchViewModel, IContextUpdater, IInitializableViewModel<WiredOutputTransmitterObservable>, IOrderedViewModel<uint>, Application.Core.Interfaces.IGroupedModel, IContextDisposableViewModel
    {
        #region Groups

        private GroupListItemModel _generalOptionsGroup;
        public GroupListItemModel GeneralOptionsGroup
        {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value);
        }

        private GroupListItemModel _additionalActivationConditionsGroup;
        public GroupListItemModel AdditionalActivationConditionsGroup
        {
            get => _additionalActivationConditionsGroup;
            set => SetProperty(ref _additionalActivationConditionsGroup, value);
        }

        private GroupListItemModel _advancedSettingsGroup;
        public GroupListItemModel AdvancedSettingsGroup
        {
            get => _advancedSettingsGroup;
            set => SetProperty(ref _advancedSettingsGroup, value);
        }

        private GroupListItemModel _eventsControlGroup;
        public GroupListItemModel EventsControlGroup
        {
            get => _eventsControlGroup;
            set => SetProperty(ref _eventsControlGroup, value);
        }

        #endregion

        #region Properties
        private readonly ComboBoxTimeItemModel _reactionTime;

        private readonly CheckableListItemModel _isWhenMobileNetworkWatchdog;
        private readonly CheckableListItemModel _isWhenMobileDataWatchdog;
        private readonly CheckableListItemModel _isWhenEthernetWatchdog;
        private readonly CheckableListItemModel _isWhenWifiDataWatchdog;
        private readonly CheckableListItemModel _isNoConnectionToServer;

        private readonly CheckableListItemModel _isNoGsmSignal;
        private readonly CheckableListItemModel _isNoWifiSignal;
        private readonly CheckableListItemModel _isWhenIncomingCallDetectedFromNumber;

        private readonly IList<PhoneNumberListItemModel> _incomingPhoneNumbers;

        private readonly CheckableListItemModel _isDepententOnStateTransitions;
        private IList<ListItemModel> _inputsStates;

        private readonly ComboBoxTimeItemModel _timeOfOutputActivation;

        private WiredOutputTransmitterObservable _output;
        public WiredOutputTransmitterObservable Output
        {
            get => _output;
            set => SetProperty(ref _output, value);
        }

        public uint OrderKey => Output.Id;

        public ModelGroup Group { get; set; } = new ModelGroup { GroupId = (long)GroupType.WiredOutput, GroupTitle = Functions.EnumDescriptionToString(GroupType.WiredOutput) };
        #endregion

        #region Fields

        /// <summary>
        /// True only while Initialize loads stored values into the rows.
        /// </summary>
        private bool _isInitializing;
        /// <summary>
        /// Event rows with an action other than NoAction, gathered during Initialize to refresh
        /// their parent summaries.
        /// </summary>
        private readonly List<ComboBoxListItemModel> _comboBoxesWithActions;

        private readonly IDataContext _context;
        private readonly IMemoryMapService _memoryMapService;
        protected MonitoringHelper _monitoringHelper;

        #endregion

        #region ISearchViewModel properies
        public DeviceSupportedProperties Support { get; set; }
        public override string Title => Output.DisplayName;

        #endregion

        public event Action Reorder;
        public WiredOutputTransmitterViewModel(IDataContext context, IMemoryMapService memoryMapService)
        {
            _context = context;
            _memoryMapService = memoryMapService;

            _reactionTime = new ComboBoxTimeItemModel(6)
            {
                Text = Resource.Reaction_time
            };

            _isWhenMobileNetworkWatchdog = new CheckableListItemModel
            {
                Text = Resource.QsMobileNetworkLossActivation,
                IsVisible = true
            };


            // Mobile data and mobile signal rows show only without NoGsm. The Wi-Fi rows show only
            // with NoGsm.
            _isWhenMobileDataWatchdog = new CheckableListItemModel
            {
                Text = Resource.QsActivationTetheringMobileDataLoss,
                IsVisible = !_context.CurrentContext.Properties.Support.NoGsm
            };


            _isWhenEthernetWatchdog = new CheckableListItemModel
            {
                Text = Resource.QsActivationEhternetLoss,
                IsVisible = _context.CurrentContext.Properties.Support.Ethernet
            };


            _isWhenWifiDataWatchdog = new CheckableListItemModel
            {
                Text = Resource.QsActvationWifiDataLoss,
                IsVisible = _context.CurrentContext.Properties.Support.NoGsm
            };


            _isNoConnectionToServer = new CheckableListItemModel
            {
                Text = Resource.QsActivationNoConnectionToServer,
                IsVisible = true
            };


            _isNoGsmSignal = new CheckableListItemModel
            {
                Text = Resource.QsActivationNoMobileSignal,
                IsVisible = !_context.CurrentContext.Properties.Support.NoGsm
            };


            _isNoWifiSignal = new CheckableListItemModel
            {
                Text = Resource.QsActivationNoWifiSignal,
                IsVisible = _context.CurrentContext.Properties.Support.NoGsm
            };


            _comboBoxesWithActions = new();
            _inputsStates = new List<ListItemModel>();
            _incomingPhoneNumbers = new List<PhoneNumberListItemModel>();
            _isDepententOnStateTransitions = new CheckableListItemModel
            {
                Text = Resource.QsActivationStateOfInputs,
                IsVisible = _context.CurrentContext.Properties.Support.BidirectionalIO,
                Checked = false
            };

            // Visibility follows the Gsm flag, which is separate from NoGsm.
            _isWhenIncomingCallDetectedFromNumber = new CheckableListItemModel
            {
                Text = Resource.QsActivationIncomingCall,
                IsVisible = _context.CurrentContext.Properties.Support.Gsm,
                Checked = false
            };
            _timeOfOutputActivation = new ComboBoxTimeItemModel(6)
            {
                Text = Resource.TransmitterTimeOfOutputActivation
            };

            AdditionalActivationConditionsGroup = new GroupListItemModel
            {
                Text = Resource.QsActivationGroup
            };

            GeneralOptionsGroup = new GroupListItemModel
            {
                Text = Resource.Common
            };

            AdvancedSettingsGroup = new GroupListItemModel
            {
                Text = Resource.Advanced_Settings
            };

            EventsControlGroup = new GroupListItemModel
            {
                Text = Resource.AdvancedSettings
            };

            // The expander's action raises Reorder for listeners of this view model.
            EventsControlGroup.SubGroups.Add(new GroupExpanderListItemModel()
            {
                Actions = new ListItemModelNavigationActions
                {
                    OnAction = () => Reorder?.Invoke()
                }
            });
        }

        private void InitializeGroups()
        {
            GeneralOptionsGroup.Items = new List<ListItemModel>
            {
                _reactionTime
            };

            AdvancedSettingsGroup.Items = new List<ListItemModel>
            {
                _timeOfOutputActivation
            };

            _inputsStates = new List<ListItemModel> ();
            for (var i = 0; i < _context.CurrentContext.Counts.WiredInputs; i++)
            {
                // Every input index gets a slot, even when no input model has that Id. Such a slot
                // keeps an empty label and uses the index as its Id.
                var input = _context.ObservableDevice.WiredInputs.FirstOrDefault(input => input.Id == i);
                var inputName = input == null ? string.Empty : (_context.CurrentContext as IInputFormattingDevice).FormatInputName(input);
                _inputsStates.Add(new ComboBoxListItemModel
                {
                    Text = inputName,
                    IsVisible = false,
                    ComboBoxItems = Enum.GetValues(typeof(ActiveOutputByInputStates)).Cast<object>().ToList(),
                    SelectedItem = ActiveOutputByInputStates.NoAction,
                    ExtraData = input,
                    Id = input?.Id ?? i
                });
            }


            // Only slots backed by an input become children of the state-of-inputs condition.
            _isDepententOnStateTransitions.Items =
                _inputsStates.Where(input => input.ExtraData != null).OrderBy(input => input.Id).ToList();

            AdditionalActivationConditionsGroup.Items = new List<ListItemModel>
            {
                _isWhenMobileNetworkWatchdog,
                _isWhenMobileDataWatchdog,
                _isWhenWifiDataWatchdog,
                _isWhenEthernetWatchdog,
                _isNoConnectionToServer,
                _isNoGsmSignal,
                _isNoWifiSignal,
                _isWhenIncomingCallDetectedFromNumber,
                _isDepententOnStateTransitions
            };

            // The support flags remove rows, not just hide them. Ethernet stays only with Ethernet
            // support, mobile conditions only without NoGsm, and Wi-Fi conditions only with NoGsm.
            if (!_context.CurrentContext.Properties.Support.Ethernet)
            {
                AdditionalActivationConditionsGroup.Items.Remove(_isWhenEthernetWatchdog);
            }

            if (_context.CurrentContext.Properties.Support.NoGsm)
            {
                AdditionalActivationConditionsGroup.Items.Remove(_isWhenMobileNetworkWatchdog);
                AdditionalActivationConditionsGroup.Items.Remove(_isWhenMobileDataWatchdog);
                AdditionalActivationConditionsGroup.Items.Remove(_isNoGsmSignal);
                AdditionalActivationConditionsGroup.Items.Remove(_isWhenIncomingCallDetectedFromNumber);
            }
            else
            {
                AdditionalActivationConditionsGroup.Items.Remove(_isWhenWifiDataWatchdog);
                AdditionalActivationConditionsGroup.Items.Remove(_isNoWifiSignal);
            }
        }

        #region View lifecycle
        public void Search(BaseViewModel sender, Application.Core.MvvmApp.Messages.SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            // Search covers the general, activation and advanced groups. Event rows are not
            // searched.
            SearchAssistant.AddGroup(sender, _generalOptionsGroup, searchedElementGroup, message.SearchText, Output.DisplayName, this);
            SearchAssistant.AddGroup(sender, _additionalActivationConditionsGroup, searchedElementGroup, message.SearchText, Output.DisplayName, this);
            SearchAssistant.AddGroup(sender, _advancedSettingsGroup, searchedElementGroup, message.SearchText, Output.DisplayName, this);
        }
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            var config = _context.CurrentContext.Config;
            // The output activation time is one config parameter not indexed by output, so all
            // output pages share it. Reloading it on every appearance shows a value saved from
            // another output's page.
            var timeOfOutputActivationParameter = _memoryMapService.GetParam<TransmitterTimeOfOutputActivation>(config);
            var timeOfOutputActivation = timeOfOutputActivationParameter.Value;
            _timeOfOutputActivation.LoadValueFrom(Converters.TenMilisecondsToMiliseconds(timeOfOutputActivation));
            UpdateInputsStates();
            // Only devices with bidirectional I/O re-evaluate the event rows. Items[0] is the
            // first event group added by Initialize, so at least one event group must exist here.
            if (_context.CurrentContext.Properties.Support.BidirectionalIO)
                foreach (var item in _eventsControlGroup.Items[0].Items)
                {
                    UpdateInputOutputVisibility(item);
                }
        }


        /// <summary>
        /// Re-syncs the per-input rows with the device's wired inputs and current selections, and
        /// rewires their change handlers.
        /// </summary>
        private void UpdateInputsStates()
        {
            // Starts with NoAction for every input index from 0 to count - 1, so the lookup
            // states[i] below always finds a key.
            var states = new Dictionary<int, ActiveOutputByInputStates>();

            for (var i = 0; i < _context.CurrentContext.Counts.WiredInputs; i++)
            {
                states.Add(i, ActiveOutputByInputStates.NoAction);
                // Pads the output's state list to one entry per wired input. This keeps indexing
                // by input id in range here, in the change handler and in
                // UpdateContextActivateWhenNetwork.
                if (Output.ActiveOutputByInputStates.Count < i + 1)
                {
                    Output.ActiveOutputByInputStates.Add(ActiveOutputByInputStates.NoAction);
                }
            }

            // Current selections of rows backed by an input overwrite those defaults. Ids outside
            // the input range are stored but never read back.
            foreach (var input in _inputsStates.Where(s => s.ExtraData != null)
                .Select(c => c as ComboBoxListItemModel))
            {
                var state = (ActiveOutputByInputStates)input.SelectedItemObservable;
                var inputId = (input.ExtraData as IInput)?.Id ?? -1;
                if (inputId != -1)
                {

                    if (states.ContainsKey(inputId))
                    {
                        states[inputId] = state;
                    }
                    else
                    {
                        states.Add(inputId, state);

                    }
                }

            }
            for (var i = 0; i < _context.CurrentContext.Counts.WiredInputs; i++)
            {
                // Position i in _inputsStates is the slot for input index i. Each slot is re-bound
                // to whatever input now has Id i, and its label, visibility and selection are
                // refreshed.
                var input = _inputsStates.ElementAtOrDefault(i) as ComboBoxListItemModel;
                if (input != null)
                {
                    var inputModel = _context.ObservableDevice.WiredInputs.FirstOrDefault(input => input.Id == i);

                    var inputName = inputModel == null ? string.Empty : (_context.CurrentContext as IInputFormattingDevice).FormatInputName(inputModel);

                    input.Text = inputName;
                    input.ExtraData = inputModel;
                    // A row shows only when the state-of-inputs condition is checked and a real
                    // input sits in that slot.
                    input.IsVisible = _isDepententOnStateTransitions.CheckedObservable && inputModel != null;
                    input.Id = inputModel?.Id ?? i;
                    input.SelectedItem = states[i];
                    input.ChangeStateActionWithCaller = (ListItemModel sender) =>
                    {
                        // Ignored while Initialize pushes stored selections into the rows, so
                        // loading does not write back into Output.
                        if (_isInitializing)
                            return;

                        // An input row writes its state at the input's Id, and a slot without an
                        // input is reset to NoAction at its own Id. Both indexes are in range
                        // because ActiveOutputByInputStates was padded to the input count above.
                        var input = sender.ExtraData as IInput;
                        if (input != null)
                        {
                            var state = (ActiveOutputByInputStates)(sender as ComboBoxListItemModel).SelectedItemObservable;
                            Output.ActiveOutputByInputStates[input.Id] = state;
                        }
                        else
                        {
                            Output.ActiveOutputByInputStates[sender.Id] = ActiveOutputByInputStates.NoAction;
                        }
                    };
                }
            }

            // Rebuilt because ExtraData may have changed above. Empty slots are left out, and
            // children are ordered by Id.
            _isDepententOnStateTransitions.Items =
                _inputsStates.Where(input => input.ExtraData != null).OrderBy(input => input.Id).ToList();
        }


        private void AddActions()
        {
            // These handlers only copy the check state into Output. Nothing reaches the config
            // until UpdateContext runs.
            _isWhenMobileNetworkWatchdog.ChangeStateAction = () => Output.ActivateWhenMobileNetworkWatchdog = _isWhenMobileNetworkWatchdog.Checked;
            _isWhenMobileDataWatchdog.ChangeStateAction = () => Output.ActivateWhenMobileDataWatchdog = _isWhenMobileDataWatchdog.Checked;
            _isWhenEthernetWatchdog.ChangeStateAction = () => Output.ActivateWhenEthernetWatchdog = _isWhenEthernetWatchdog.Checked;
            _isWhenWifiDataWatchdog.ChangeStateAction = () => Output.ActivateWhenWifiDataWatchdog = _isWhenWifiDataWatchdog.Checked;

            _isNoGsmSignal.ChangeStateAction = () => Output.ActivateWhenNoGsmSignal = _isNoGsmSignal.Checked;
            _isNoWifiSignal.ChangeStateAction = () => Output.ActivateWhenNoWifiSignal = _isNoWifiSignal.Checked;
            _isNoConnectionToServer.ChangeStateAction = () => Output.ActivateWhenNoConnectionToServer = _isNoConnectionToServer.Checked;
            _reactionTime.ChangeStateAction = () =>
            {
                // A selection whose TimeElement value is -253 is stored as reaction time 0. Any
                // other choice is converted with MilisecondsToTenMiliseconds, the reverse of the
                // conversion used when loading in Initialize.
                Output.ReactionTime = (int)(TimeElement)_reactionTime.SelectedItem == -253 ? 0u : (uint)Converters.MilisecondsToTenMiliseconds(_reactionTime.SelectedValueInCustomValueType.Value);
            };

            _isWhenIncomingCallDetectedFromNumber.ChangeStateAction = () => Output.ActivatePhoneNumbers = _isWhenIncomingCallDetectedFromNumber.Checked ? _incomingPhoneNumbers.Select((phoneNumber) => phoneNumber.Value).ToList() : new List<string>();

            // Unlike the conditions above, this writes straight into the config on every change.
            _timeOfOutputActivation.ChangeStateAction = () =>
            {
                var config = _context.CurrentContext.Config;
                var timeOfOutputActivation = _memoryMapService.GetParam<TransmitterTimeOfOutputActivation>(config);
                timeOfOutputActivation.Value = (uint)Converters.MilisecondsToTenMiliseconds(_timeOfOutputActivation.SelectedValueInCustomValueType.Value);
                _memoryMapService.SetParam(config, timeOfOutputActivation);
            };
        }

        /// <summary>
        /// Writes this output's settings into the given device's config: reaction time, phone
        /// numbers, watchdog flags, input masks and event actions. Values come from Output, and the
        /// phone numbers and event actions come from the rows.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            var config = device.Config;

            // Reaction times hold one entry per output. Missing entries up to Output.Id are filled
            // with 0 before this output's value is placed, so Id 3 with two entries adds two
            // zeros.
            var outputsReactionTime = _memoryMapService.GetDtaParam<TransmitterOutputsReactionTime>(config);
            while (outputsReactionTime.Values.Count <= Output.Id)
            {
                outputsReactionTime.Values.Add(0);
            }

            outputsReactionTime.Values[(int)Output.Id] = Output.ReactionTime;
            _memoryMapService.SetDtaParam(config, outputsReactionTime);

            // Phone numbers are re-read from the rows before saving. With the incoming-call
            // condition unchecked, an empty list is stored.
            Output.ActivatePhoneNumbers = _isWhenIncomingCallDetectedFromNumber.Checked ? _incomingPhoneNumbers.Select((phoneNumber) => phoneNumber.Value).ToList() : new List<string>();

            // The four watchdog parameters are fetched by index 0 to 3, and each holds per-output
            // flags set at this output's Id. NoGsm decides whether index 1 or index 3 is touched
            // and written back, so the other one keeps its stored flags.
            var transmitterWatchdogOptionsParam2 = _memoryMapService.GetParam<TransmitterWatchdogOptionsParam>(config, 2);
            var transmitterWatchdogOptionsParam1 = _memoryMapService.GetParam<TransmitterWatchdogOptionsParam>(config, 1);
            var transmitterWatchdogOptionsParam0 = _memoryMapService.GetParam<TransmitterWatchdogOptionsParam>(config, 0);
            var transmitterWatchdogOptionsParam3 = _memoryMapService.GetParam<TransmitterWatchdogOptionsParam>(config, 3);

            // On NoGsm devices, Wi-Fi data loss and server loss go to index 3. Otherwise mobile
            // data loss and server loss go to index 1.
            if (Support.NoGsm)
            {
                transmitterWatchdogOptionsParam3.SetActivateOutput((int)Output.Id, Output.ActivateWhenWifiDataWatchdog);
                transmitterWatchdogOptionsParam3.SetImmediatelyActivateOutput((int)Output.Id, Output.ActivateWhenNoConnectionToServer);
            }
            else
            {
                transmitterWatchdogOptionsParam1.SetActivateOutput((int)Output.Id, Output.ActivateWhenMobileDataWatchdog);
                transmitterWatchdogOptionsParam1.SetImmediatelyActivateOutput((int)Output.Id, Output.ActivateWhenNoConnectionToServer);
            }

            transmitterWatchdogOptionsParam2.SetActivateOutput((int)Output.Id, Output.ActivateWhenEthernetWatchdog);
            transmitterWatchdogOptionsParam0.SetActivateOutput((int)Output.Id, Output.ActivateWhenMobileNetworkWatchdog);

            // Index 0's immediate flag holds the signal-loss condition of the device's radio:
            // Wi-Fi when NoGsm, mobile otherwise.
            transmitterWatchdogOptionsParam0.SetImmediatelyActivateOutput((int)Output.Id, Support.NoGsm ? Output.ActivateWhenNoWifiSignal : Output.ActivateWhenNoGsmSignal);
            _memoryMapService.SetParam(config, transmitterWatchdogOptionsParam2);

            _memoryMapService.SetParam(config, Support.NoGsm ? transmitterWatchdogOptionsParam3 : transmitterWatchdogOptionsParam1);
            _memoryMapService.SetParam(config, transmitterWatchdogOptionsParam0);

            UpdateContextActivateWhenNetwork(config);
            UpdateContextEventControlGroups(config);
        }
        private void UpdateContextActivateWhenNetwork(Application.Core.Domain.MemoryMap.Config config)
        {
            var outputAndNetwork = _memoryMapService.GetDtaParam<TransmitterActiveOutputByInputAndNetworkAvailable>(config);
            var outputAndNoNetwork = _memoryMapService.GetDtaParam<TransmitterActivationOutputByInputAndNetworkNotAvailable>(config);

            // Each input owns one bit in the per-output masks. The bit is 0x01 << i on devices
            // with a tamper input and 0x02 << i otherwise, so input 3 uses 0x08 or 0x10.
            var observedInputState = Support.TamperInput ? (byte)0x01 : (byte)0x02;

            // UpdateInputsStates also pads ActiveOutputByInputStates to the input count. Without
            // bidirectional I/O, the stored list is encoded as it stands.
            if (Support.BidirectionalIO)
            {
                UpdateInputsStates();
            }

            // Both mask lists are padded with zero masks until Output.Id is a valid index.
            while (outputAndNetwork.Values.Count <= Output.Id)
            {
                outputAndNetwork.Values.Add(0);
            }

            while (outputAndNoNetwork.Values.Count <= Output.Id)
            {
                outputAndNoNetwork.Values.Add(0);
            }

            for (var i = 0; i < Output.ActiveOutputByInputStates.Count; i++)
            {
                // Input i's bit in the network-available mask is set for Activate and
                // ActivateWhenNetworkAvailable and cleared for every other state. Bits of other
                // inputs are kept. Example: mask 0x05, input 1, tamper bit 0x01 << 1 = 0x02;
                // Activate gives 0x07, NoAction gives 0x05.
                uint outputAndNetworkValue = Output.ActiveOutputByInputStates[i] == ActiveOutputByInputStates.Activate ||
                                             Output.ActiveOutputByInputStates[i] == ActiveOutputByInputStates.ActivateWhenNetworkAvailable
                    ? (uint)(outputAndNetwork.Values[(int)Output.Id] | (observedInputState << i))
                    : (uint)(outputAndNetwork.Values[(int)Output.Id] & ~(observedInputState << i));

                // The no-network mask is set for Activate and Toggle. Activate therefore lands in
                // both masks, ActivateWhenNetworkAvailable only in the first and Toggle only in
                // this one.
                uint outputAndNoNetworkValue = Output.ActiveOutputByInputStates[i] == ActiveOutputByInputStates.Activate ||
                                               Output.ActiveOutputByInputStates[i] == ActiveOutputByInputStates.Toggle
                    ? (uint)(outputAndNoNetwork.Values[(int)Output.Id] | (observedInputState << i))
                    : (uint)(outputAndNoNetwork.Values[(int)Output.Id] & ~(observedInputState << i));

                // Each pass writes back, so the next input's bit is merged into the updated mask.
                // Bits for indexes at or beyond ActiveOutputByInputStates.Count keep the values
                // read from the config.
                outputAndNetwork.Values[(int)Output.Id] = outputAndNetworkValue;
                outputAndNoNetwork.Values[(int)Output.Id] = outputAndNoNetworkValue;
            }
            _memoryMapService.SetDtaParam(config, outputAndNetwork);
            _memoryMapService.SetDtaParam(config, outputAndNoNetwork);
        }
        /// <summary>
        /// Both lists are edited in place, then written back.
        /// </summary>
        private void UpdateContextEventControlGroups(Application.Core.Domain.MemoryMap.Config config)
        {
            var monitoringEventGroups = _context.TransmitterObservableDevice.MonitoringEventGroups;

            var outputAdvancedControlEvents = _memoryMapService.GetDtaParam<TransmitterOutputsAdvancedControl>(config);
            var transmitterMonitoringEvents = _memoryMapService.GetDtaParam<TransmitterEventList>(config);

            foreach (var group in monitoringEventGroups)
            {
                UpdateContextEventControlGroup(group, transmitterMonitoringEvents.Events, outputAdvancedControlEvents.Events);
            }

            _memoryMapService.SetDtaParam(config, outputAdvancedControlEvents);
            _memoryMapService.SetDtaParam(config, transmitterMonitoringEvents);
        }
        /// <summary>
        /// Walks the group and its sub-groups and copies each event row's selected action for this
        /// output into the advanced-control rows. Events with no row in the events control tree are
        /// skipped.
        /// </summary>
        private void UpdateContextEventControlGroup(MonitoringEventGroupModel eventGroup, IList<MonitoringEventBase> events, IList<TransmitterOutputsAdvancedControl.OutputsAdvancedControl> outputsAdvancedControls)
        {
            foreach (var monitoringEvent in eventGroup.MonitoringEvents)
            {
                // The advanced-control row for an event sits at the same index as the event in the
                // config's event list.
                var index = events.IndexOf(monitoringEvent.DeviceEvent);
                var listItem = GetComboboxListItem(monitoringEvent.DeviceEvent);

                if (listItem != null)
                {

                    // When that row exists, its output list is padded with NoAction until
                    // Output.Id is valid, then this output's choice is set.
                    if (index >= 0 && index < outputsAdvancedControls.Count)
                    {
                        while (outputsAdvancedControls[index].Outputs.Count <= Output.Id)
                        {
                            outputsAdvancedControls[index].Outputs.Add(AdvancedOutputControlAction.NoAction);
                        }

                        outputsAdvancedControls[index].Outputs[(int)Output.Id] = (AdvancedOutputControlAction)listItem?.SelectedItem;
                    }
                    else
                    {
                        var outputAdvancedControl = new TransmitterOutputsAdvancedControl.OutputsAdvancedControl();
                        for (var i = 0; i <= _context.CurrentContext.Counts.WiredOutputs; i++)
                        {
                            outputAdvancedControl.Outputs.Add(AdvancedOutputControlAction.NoAction);
                        }

                        outputAdvancedControl.Outputs[(int)Output.Id] = (AdvancedOutputControlAction)listItem?.SelectedItem;
                        outputsAdvancedControls.Add(outputAdvancedControl);
                    }
                }

            }

            foreach (var group in eventGroup.SubGroups)
            {
                UpdateContextEventControlGroup(group, events, outputsAdvancedControls);
            }
        }
        /// <summary>
        /// Looks only under the expander groups of the events control group. Returns null when no
        /// row holds the event.
        /// </summary>
        private ComboBoxListItemModel GetComboboxListItem(MonitoringEventBase e)
        {
            foreach (var item in _eventsControlGroup.Items)
            {
                var groupItem = item as GroupExpanderListItemModel;
                if (groupItem != null)
                {
                    var listItem = GetComboboxListItem(groupItem, e);

                    if (listItem != null)
                        return listItem;
                }
            }
            return null;
        }
        /// <summary>
        /// Searches depth first, and the first match in a nested group wins. Rows are matched by
        /// Equals on ExtraData.
        /// </summary>
        private ComboBoxListItemModel GetComboboxListItem(GroupExpanderListItemModel groupItem, MonitoringEventBase e)
        {
            foreach (var item in groupItem.Items)
            {
                var group = item as GroupExpanderListItemModel;
                if (group != null)
                {
                    var listItem = GetComboboxListItem(group, e);

                    if (listItem == null)
                        continue;

                    return listItem;
                }

                var comboBoxListItem = item as ComboBoxListItemModel;
                if (comboBoxListItem != null && comboBoxListItem.ExtraData.Equals(e))
                {
                    return comboBoxListItem;
                }
            }

            return null;
        }

        public void Initialize(WiredOutputTransmitterObservable output)
        {
            // A null output is ignored and nothing is loaded.
            if (output == null)
            {
                return;
            }

            // Blocks the input-state change handler while stored values are pushed into the rows.
            // Cleared at the end.
            _isInitializing = true;
            var config = _context.CurrentContext.Config;

            _monitoringHelper = new MonitoringHelper(_context.ObservableDevice);
            Output = output;
            Support = _context.CurrentContext.Properties.Support;
            InitializeGroups();
            _reactionTime.LoadValueFrom(Converters.TenMilisecondsToMiliseconds(output.ReactionTime));
            _isWhenMobileDataWatchdog.Checked = output.ActivateWhenMobileDataWatchdog;
            _isWhenMobileNetworkWatchdog.Checked = output.ActivateWhenMobileNetworkWatchdog;
            _isWhenEthernetWatchdog.Checked = output.ActivateWhenEthernetWatchdog;
            _isWhenWifiDataWatchdog.Checked = output.ActivateWhenWifiDataWatchdog;
            _isNoGsmSignal.Checked = output.ActivateWhenNoGsmSignal;
            _isNoWifiSignal.Checked = output.ActivateWhenNoWifiSignal;
            _isNoConnectionToServer.Checked = output.ActivateWhenNoConnectionToServer;

            for (var i = 0; i < _context.CurrentContext.Counts.WiredOutputPhoneNumbers; i++)
            {
                // The handler runs later, and a captured i would by then hold its final value, so
                // each handler keeps its own copy.
                int currentIndex = i;

                _incomingPhoneNumbers.Add(new PhoneNumberListItemModel(15)
                {
                    Text = _context.CurrentContext.Counts.WiredOutputPhoneNumbers > 1 ? $"{Resource.PhoneNumber} ({i + 1})" : Resource.PhoneNumber,
                    ErrorMessage = Resource.InvalidDataFormat,
                    IsVisible = false,
                    Value = output.IsActivePhoneNumber ? output.ActivatePhoneNumbers[i] : string.Empty,
                    ChangeStateAction = () => Output.ActivatePhoneNumbers[currentIndex] = _incomingPhoneNumbers[currentIndex].Value
                });
            }

            _isWhenIncomingCallDetectedFromNumber.Items = new List<ListItemModel>(_incomingPhoneNumbers);
            _isWhenIncomingCallDetectedFromNumber.Checked = output.IsActivePhoneNumber;
            // The input condition starts checked when any stored input state is other than
            // NoAction.
            _isDepententOnStateTransitions.Checked = output.ActiveOutputByInputStates.Any(e => (uint)e != (uint)ActiveOutputByInputStates.NoAction);

            if (_isDepententOnStateTransitions.Checked)
                for (int i = 0; i < output.ActiveOutputByInputStates.Count; i++)
                {
                    // Slots are matched by Id, which is the input index for every slot.
                    var inputState = _inputsStates.FirstOrDefault(input => input.Id == i) as ComboBoxListItemModel;
                    if (inputState != null)
                        inputState.SelectedItem = inputState.ComboBoxItems.SingleOrDefault(e =>
                            (ActiveOutputByInputStates)e == output.ActiveOutputByInputStates[i]) ?? ActiveOutputByInputStates.NoAction;
                }

            var outputAdvancedControlEvents = _memoryMapService.GetDtaParam<TransmitterOutputsAdvancedControl>(config);
            var transmitterMonitoringEvents = _memoryMapService.GetDtaParam<TransmitterEventList>(config);

            // Rows with a stored action are collected while the tree is built. Their parents'
            // summaries are refreshed afterwards, once every row exists.
            _comboBoxesWithActions.Clear();

            InitializeEventControlGroups(transmitterMonitoringEvents.Events, outputAdvancedControlEvents.Events);

            foreach (var comboBox in _comboBoxesWithActions)
            {
                UpdateParentExtraInfo(comboBox);
            }

            AddActions();
            _isInitializing = false;
        }

        private void InitializeEventControlGroups(IList<MonitoringEventBase> events, IList<TransmitterOutputsAdvancedControl.OutputsAdvancedControl> outputsAdvancedControl)
        {
            foreach (var configEventGroup in _context.TransmitterObservableDevice.MonitoringEventGroups)
            {
                InitializeEventControlGroup(_eventsControlGroup, configEventGroup, events, outputsAdvancedControl);
            }
        }

        /// <summary>
        /// Builds one expander for the event group, with one combo row per event, and recurses into
        /// sub-groups. The expander joins mainGroup only if it ends up with rows or sub-groups.
        /// </summary>
        private void InitializeEventControlGroup(ListItemModel mainGroup, MonitoringEventGroupModel eventGroup, IList<MonitoringEventBase> events, IList<TransmitterOutputsAdvancedControl.OutputsAdvancedControl> outputsAdvancedControl)
        {
            var tmpGroupControlGroup = new GroupExpanderListItemModel()
            {
                Text = eventGroup.Name,
                IsVisible = true,
                IsVisibleExpanded = true,
                Info = eventGroup.Description,
                Parent = mainGroup
            };

            foreach (var monitoringEvent in eventGroup.MonitoringEvents)
            {
                var baseEvent = events.FirstOrDefault(ev => ev.Equals(monitoringEvent.DeviceEvent));

                var transmitterMonitoringEvent = monitoringEvent as TransmitterMonitoringEventModel;

                // Transmitter event models that are not output-control events get no row. Other
                // model types always get one.
                if (transmitterMonitoringEvent != null && !transmitterMonitoringEvent.IsOutputControlEvent)
                    continue;

                int index = events.IndexOf(baseEvent);
                // Falls back to NoAction when the event is not in the config list, its
                // advanced-control row is missing, or the row has no entry for this output.
                var state = baseEvent != null
                    && index < outputsAdvancedControl.Count
                    && Output.Id < outputsAdvancedControl[index].Outputs.Count
                    ? outputsAdvancedControl[index].Outputs[(int)Output.Id]
                    : AdvancedOutputControlAction.NoAction;

                bool isVisible;
                string name;

                name = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out isVisible);

                ComboBoxListItemModel comboBoxListItem = new ComboBoxListItemModel()
                {
                    Text = name,
                    ComboBoxItems = Enum.GetValues(typeof(AdvancedOutputControlAction)).Cast<object>().ToList(),
                    SelectedItem = state,
                    IsVisible = isVisible,
                    IsVisibleExpanded = isVisible,
                    ExtraData = monitoringEvent.DeviceEvent,
                    Parent = tmpGroupControlGroup
                };

                comboBoxListItem.ChangeStateActionWithCaller += UpdateParentExtraInfo;
                tmpGroupControlGroup.Items.Add(comboBoxListItem);

                if (state != AdvancedOutputControlAction.NoAction)
                {
                    _comboBoxesWithActions.Add(comboBoxListItem);
                }
            }

            foreach (var subGroup in eventGroup.SubGroups)
            {
                InitializeEventControlGroup(tmpGroupControlGroup, subGroup, events, outputsAdvancedControl);
            }

            // Sub-groups add themselves to tmpGroupControlGroup.Items in the recursion above, so a
            // group holding only non-empty sub-groups is still kept.
            if (tmpGroupControlGroup.Items.Count > 0)
                mainGroup.Items.Add(tmpGroupControlGroup);
        }

        private void UpdateParentExtraInfo(ListItemModel sender)
        {
            // The parent's summary counts the rows whose selection is anything but NoAction.
            WindowHelper.Expander.UpdateParentExtraInfo(sender, (ComboBoxListItemModel cb) => (AdvancedOutputControlAction)cb.SelectedItemObservable != AdvancedOutputControlAction.NoAction);
        }
        public void ContextDispose()
        {
            // Removes this output from the device's wired output list.
            _context.ObservableDevice.WiredOutputs.Remove(Output);
        }
        /// <summary>
        /// Refreshes the label and visibility of each event row from the events under the first
        /// event group's sub-groups, recursing into nested expanders.
        /// </summary>
        private void UpdateInputOutputVisibility(ListItemModel item)
        {
            var monitoringEvents = new List<TransmitterMonitoringEventModel>();
            foreach (var item1 in _context.TransmitterObservableDevice.MonitoringEventGroups[0].SubGroups)
            {
                monitoringEvents = monitoringEvents.Concat(item1.MonitoringEvents.OfType<TransmitterMonitoringEventModel>()).ToList();

            }

            foreach (var item2 in item.Items)
            {
                var combobox = item2 as ComboBoxListItemModel;

                if (combobox != null)
                {
                    var extraData = combobox.ExtraData;
                    var baseEvent = extraData as MonitoringEventBase;

                    if (baseEvent != null)
                    {
                        // Rows are matched to event models by reference on DeviceEvent.
                        var monitoringEvent = monitoringEvents.FirstOrDefault(e => e.DeviceEvent == baseEvent);

                        bool isVisible = false;
                        string name = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out isVisible);

                        item2.Text = name;
                        item2.IsVisibleExpanded = item2.IsVisible = isVisible;

                        // A row that becomes hidden is reset to the first combo entry so it does
                        // not keep another choice.
                        if (!isVisible && combobox.SelectedIndex > 0)
                        {
                            combobox.SelectedItem = combobox.ComboBoxItems.First();
                        }
                    }
                }
                else if (item2 is GroupExpanderListItemModel)
                {
                    UpdateInputOutputVisibility(item2);
                }
            }
        }

        private IList<ComboBoxListItemModel> GetAllInputEventComboBoxes(ListItemModel item)
        {
            var list = new List<ComboBoxListItemModel>();

            foreach (var item2 in item.Items)
            {

                if (item2 is ComboBoxListItemModel combobox)
                {
                    if (combobox.ExtraData is MonitoringEventBase)
                    {
                        list.Add(combobox);
                    }
                }
                else if (item2 is GroupExpanderListItemModel)
                {

                    foreach (var item1 in GetAllInputEventComboBoxes(item2))
                    {
                        list.Add(item1);
                    }
                }

            }

            return list;
        }
        #endregion
    }
}
