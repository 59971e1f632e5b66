using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain;
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class WiredInputTransmitterViewModel : DeviceWithPartitionsViewModel, ISearchViewModel, 
        IContextUpdater, IInitializableViewModel<WiredInputTransmitterObservable>, IOrderedViewModel<uint>,
        IOrderedViewModel, IGroupedModel, IContextDisposableViewModel
    {
        #region Ui elements
        private GroupListItemModel _generalOptionsGroup;
        private static readonly List<object> _armedResponseTypes = new List<object> { InputResponseType.Locked, InputResponseType.Instant };
        private static readonly List<object> _unarmedResponseTypes = new List<object> { InputResponseType.Locked, InputResponseType.Instant, InputResponseType.Delayed };
        private readonly ComboBoxListItemModel _responseType;
        private readonly ComboBoxListItemModel _mode;
        private readonly ComboBoxTimeItemModel _sensitivity;
        private readonly CheckableListItemModel _isLocked;

        private GroupListItemModel _interlockinGroup;
        private readonly CheckableListItemModel _isInterlocking;
        private readonly SliderListItemModel _interlockingDisruptionsSlider;
        private readonly ComboBoxTimeItemModel _interlockingDuration;
        public GroupListItemModel GeneralOptionsGroup
        {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value, nameof(GeneralOptionsGroup));
        }

        public GroupListItemModel InterlockinGroup
        {
            get => _interlockinGroup;
            set => SetProperty(ref _interlockinGroup, value, nameof(InterlockinGroup));
        }
        #endregion
        private WiredInputTransmitterObservable _input;

        public WiredInputTransmitterObservable Input
        {
            get => _input;
            set => SetProperty(ref _input, value, nameof(Input));
        }

        public event Action Reorder;
        public uint OrderKey => (uint)Input.Id;
        public ModelGroup Group { get; set; }

        public override IDictionary<short, bool> Partitions => Input.Partitions;

        public override IList<ListItemPartitionModel> PartitionsInfo
        {
            get => Input.PartitionInfo;
            set => Input.PartitionInfo = value;
        }

        public override string Title => Input.DisplayName;
        private readonly IMemoryMapService _memoryMapService;

        public override void ViewAppearing()
        {
            RefreshPartitions();
            RefreshResponseTypes();
        }

        private void RefreshResponseTypes()
        {
            // The selection is kept across the item swap. Arming inputs are offered None and
            // Instant only, while other inputs may also pick Delayed.
            var tempObservable = _responseType.SelectedItemObservable;
            _responseType.ComboBoxItems = Input.IsArmingInput ? _armedResponseTypes : _unarmedResponseTypes;
            _responseType.SelectedItem = tempObservable;
        }

        private void InitializeGroups()
        {
            GeneralOptionsGroup.Items = new List<ListItemModel> { _responseType, _isLocked, _mode, _sensitivity };
            // The slider and duration are nested under the interlocking checkbox rather than
            // listed in the group directly.
            _isInterlocking.Items = new List<ListItemModel> { _interlockingDisruptionsSlider, _interlockingDuration };
            InterlockinGroup.Items = new List<ListItemModel> { _isInterlocking };
        }

        private void AddActions()
        {
            _mode.ChangeStateAction = () => Input.Mode = (InputMode)_mode.SelectedItem;
            _responseType.ChangeStateAction = () => 
            {
                if(!(_responseType.SelectedItem is InputResponseType)) return;
                // Locked is not a real response type but the locked state. Input.ResponseType is
                // left untouched here, so the previous type can be restored when the lock is
                // cleared.
                var selectedOption = (InputResponseType)_responseType.SelectedItemObservable;

                if(selectedOption == InputResponseType.Locked)
                {
                    // While locked, only the checked lock box stays visible. Every other general
                    // option, the response type combo included, is hidden.
                    _isLocked.IsVisible = true;
                    _isLocked.Checked = true;
                    _mode.IsVisible = false;
                    _responseType.IsVisible = false;
                    _sensitivity.IsVisible = false;

                    Input.IsLocked = true;
                    return; 
                }
               
                _mode.IsVisible = true;
                _sensitivity.IsVisible = true;
                _responseType.IsVisible = true;
                _isLocked.IsVisible = false;

                Input.ResponseType = selectedOption;
                Input.IsLocked = false;
            };
            _isLocked.ChangeStateAction = () =>
            {
                // Only unchecking matters. Reselecting the kept response type brings the hidden
                // controls back.
                if(!_isLocked.Checked)
                {
                    _responseType.SelectedItem = Input.ResponseType;
                    Input.IsLocked = false;
                }
            };
            _interlockingDuration.ChangeStateAction = () =>
                Input.InterlockingDuration = (uint)Converters
                .MinutesToTenMiliseconds(_interlockingDuration.SelectedValueInCustomValueType.Value);

            _isInterlocking.ChangeStateAction = () =>
                Input.IsInterlocking = _isInterlocking.Checked;

            // A disabled interlock always stores 0 violations, regardless of the slider position.
            _interlockingDisruptionsSlider.ChangeStateAction = () => Input.InterlockingViolations =
                _isInterlocking.Checked ? (uint)_interlockingDisruptionsSlider.Value : 0;

            _sensitivity.ChangeStateAction = () =>
                Input.Sensitivity = (uint)Converters.MilisecondsToTenMiliseconds(_sensitivity
                                                         .SelectedValueInCustomValueType.Value);

           }

        public void Initialize(WiredInputTransmitterObservable input)
        {
            // A null input is ignored, and the view keeps its previous state.
            if(input == null) return;
            Input = input;
            _sensitivity.LoadValueFrom(Converters
                                       .TenMilisecondsToMiliseconds(input.Sensitivity), false);
            _isInterlocking.Checked = input.IsInterlocking;
            _interlockingDuration.LoadValueFrom(Converters
                                                .TenMilisecondsToMinutes(input.InterlockingDuration), true);
            _interlockingDisruptionsSlider.Value = (long)input.InterlockingViolations;
            _mode.SelectedItem = input.Mode;
            // Lock state is read before the response type is selected, so it reflects the input as
            // loaded.
            var isLocked = input.IsLocked;
            // SingleOrDefault leaves the selection null when the stored type is not in the current
            // list.
            _responseType.SelectedItem = _responseType.ComboBoxItems
                .SingleOrDefault(e => (InputResponseType)e == input.ResponseType);
            // A locked input always shows Locked, whatever its stored response type.
            if(isLocked) _responseType.SelectedItem = InputResponseType.Locked;
            RefreshPartitions();

        }

        /// <summary>
        /// Only the general options group is offered to search.
        /// </summary>
        public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup) =>
            SearchAssistant.AddGroup(sender, _generalOptionsGroup, searchedElementGroup, message.SearchText, Input.DisplayName, this);

        public void UpdateContext(IDevice device, bool validates = true)
        {
            // Memory-map slot for this input is Id + 1. When the device has a tamper input, slots
            // above 8 shift down by the wired input count; for example Id 9 with 8 wired inputs
            // gives 10 - 8 = 2.
            var i = Input.Id + 1;
            if(device.Properties.Support.TamperInput && i > 8)
                i -= device.Counts.WiredInputs;

            var config = device.Config;
            var sensitivity = _memoryMapService
                .GetDtaParam<TransmitterInputsSensitivity>(config);
            var miliseconds = _sensitivity.SelectedValueInCustomValueType.Value;
            sensitivity.Values[i] = (uint)Converters.MilisecondsToTenMiliseconds(miliseconds);
            _memoryMapService.SetDtaParam(config, sensitivity);

            var interlockingDuration = _memoryMapService.GetDtaParam<TransmitterWiredInputInterlockingPeriod>(config);
            interlockingDuration.Values[i] = (uint)Converters.MinutesToTenMiliseconds(_interlockingDuration.SelectedValueInCustomValueType.Value);
            _memoryMapService.SetDtaParam(config, interlockingDuration);

            var interlockingDisruptions = _memoryMapService.GetDtaParam<TransmitterWiredInputInterlockingViolations>(config);
            // Violations are written as 0 whenever interlocking is unchecked, matching the slider
            // action.
            interlockingDisruptions.Values[i] = _isInterlocking.Checked ? (uint)_interlockingDisruptionsSlider.Value : 0;
            _memoryMapService.SetDtaParam(config, interlockingDisruptions);

            var noInput = _memoryMapService.GetParam<TransmitterNOInput>(config);
            var eolInput = _memoryMapService.GetParam<TransmitterEOLInput>(config);
            var deolInput = _memoryMapService.GetParam<TransmitterDEOLInput>(config);

            // Wiring flags come from the mode. NC sets NO only, EOL_NC sets NO and EOL, DEOL_NC
            // sets all three, DEOL_NO sets EOL and DEOL, and EOL_NO sets EOL only. Any other mode
            // clears all three.
            var mode = (InputMode)_mode.SelectedItem;
            noInput.Set(i, mode == InputMode.NC || mode == InputMode.DEOL_NC || mode == InputMode.EOL_NC);
            eolInput.Set(i, mode == InputMode.DEOL_NC || mode == InputMode.DEOL_NO || mode == InputMode.EOL_NO || mode == InputMode.EOL_NC);
            deolInput.Set(i, mode == InputMode.DEOL_NO || mode == InputMode.DEOL_NC);

            _memoryMapService.SetParam(config, noInput);
            _memoryMapService.SetParam(config, eolInput);
            _memoryMapService.SetParam(config, deolInput);

            var response = _memoryMapService
                .GetParam<TransmitterInputDelayed>(config);
            var locked = _memoryMapService
                .GetParam<TransmitterInputLock>(config);
            // Only Delayed sets this bit, so Locked and Instant both write false. Locking is stored
            // separately from Input.IsLocked.
            response.Set(i, (InputResponseType) _responseType.SelectedItem == InputResponseType.Delayed);
            locked.Set(i, Input.IsLocked);
            _memoryMapService.SetParam(config, response);
            _memoryMapService.SetParam(config, locked);
        }

        /// <summary>
        /// Disposing the context removes this input from the device's observable wired inputs.
        /// </summary>
        public void ContextDispose() => _context.ObservableDevice.WiredInputs.Remove(Input);
    }
}
