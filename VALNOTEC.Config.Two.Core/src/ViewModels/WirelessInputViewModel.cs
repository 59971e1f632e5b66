/*
 * Edits one wireless detector zone. Initialize copies a WirelessInputObservable into list item
 * models. The change actions registered in AddActions write each user edit straight back into that
 * observable, and into the wireless device object where it supports the feature. UpdateContext
 * later writes the whole zone into a device's memory map parameters and rebuilds the input's
 * configuration section list. A shared counter, _noActions, stops the interlocking controls from
 * writing back while code (not the user) is setting them. Zone numbers are shown 1-based but
 * stored 0-based in Input.Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Interfaces;
using Application.Core.Models;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class WirelessInputViewModel : DeviceWithPartitionsViewModel, 
    IOrderedViewModel<uint>, 
    IInitializableViewModel<WirelessInputObservable>, 
    ISmartRuleConnector<IInput>, ISearchViewModel, IContextUpdater
    {
        /// <summary>
        /// Partitions are read straight from the input observable, so partition edits made through
        /// the base class land directly on Input.
        /// </summary>
        public override IDictionary<short, bool> Partitions => Input.Partitions;

        public override IList<ListItemPartitionModel> PartitionsInfo {
            get => Input.PartitionInfo;
            set => Input.PartitionInfo = value;
        }

        GroupListItemModel _generalOptionsGroup;

        public GroupListItemModel GeneralOptionsGroup {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value);
        }

        /// <summary>
        /// Holds the interlocking check box and its after-exit option; the disruptions slider is
        /// nested under the check box's own Items rather than placed in this group.
        /// </summary>
        GroupListItemModel _interlockinGroup;

        public GroupListItemModel InterlockinGroup {
            get => _interlockinGroup;
            set => SetProperty(ref _interlockinGroup, value);
        }

        WirelessInputObservable _input;

        public WirelessInputObservable Input {
            get => _input;
            set => SetProperty(ref _input, value);
        }

        /// <summary>
        /// Each list item model maps to one Input property through its change action; chime and LED
        /// items join the general group only in Initialize, and only when the panel supports them.
        /// </summary>
        readonly TextListItemModel _name;
        readonly ComboBoxListItemModel _zoneNumber;
        readonly ComboBoxListItemModel _mode;
        readonly ComboBoxListItemModel _responseType;
        readonly CheckableListItemModel _isLocked;
        readonly CheckableListItemModel _isInterlocking;
        readonly SliderListItemModel _interlockingDisruptionsSlider;
        readonly CheckableListItemModel _isInterlockingAfterTimeForExit;
        readonly ComboBoxTimeItemModel _delay;
        readonly CheckableListItemModel _isAlarmUsingLED;
        readonly CheckableListItemModel _externalWiredDetector;
        readonly CheckableListItemModel _veryFrequentAlarms;
        readonly CheckableListItemModel _isAlarmAfterTimeForExit;
        readonly CheckableListItemModel _isIgnoreDuringArming;
        readonly CheckableListItemModel _isChime;
        readonly LabelListItemModel _type;
        readonly IMemoryMapService _memoryMapService;

        public override string Title => Input.DisplayNameWithNumber;

        /// <summary>
        /// Ordering follows the wireless device number, which UpdateZoneNumber keeps equal to
        /// Input.Id.
        /// </summary>
        public uint OrderKey => Input.WirelessDevice.Number;

        public ModelGroup Group { get; set; }

        /// <summary>
        /// Raised after the zone number changes so the owner can re-sort by OrderKey.
        /// </summary>
        public event Action Reorder;

        protected override void PartitionsChanged(PartitionsChangedMessage obj)
        {
            base.PartitionsChanged(obj);
            // After the base handling, the partition bits for this input are written into the
            // configuration of the current context.
            UpdatePartitionContext(_context.CurrentContext, Input.Id);
        }

        /// <summary>
        /// The zone list is rebuilt on every appearance because other devices may have taken or
        /// freed zones while this screen was hidden.
        /// </summary>
        public override void ViewAppearing()
        {
            RefreshPartitions();
            UpdateZoneNumberList();
        }

        /// <summary>
        /// While nonzero, SetInterlocking does nothing, so slider and check box values set by code
        /// do not trigger a write-back; SetInterlocking also raises it around its own slider
        /// update.
        /// </summary>
        int _noActions;

        /// <summary>
        /// True when the input was loaded with interlocking off or zero disruptions. The first time
        /// the user turns interlocking on, the slider gets the default instead of staying at zero;
        /// the flag is then cleared so this happens only once.
        /// </summary>
        bool _interlockingDisruptionsInitialZero;

        public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            // All three option groups are searched, and a serial number entry is added under
            // Details.
            SearchAssistant.AddGroup(sender, _generalOptionsGroup, searchedElementGroup, message.SearchText, Input.DisplayName, this);
            SearchAssistant.AddGroup(sender, _interlockinGroup, searchedElementGroup, message.SearchText, Input.DisplayName, this);
            SearchAssistant.AddGroup(sender, _partitionsGroup, searchedElementGroup, message.SearchText, Input.DisplayName, this);
            SearchAssistant.AddSearchElement(sender, Resource.Details, Resource.SerialNumber + ": " + Input.WirelessDevice.SerialNumberReadable, searchedElementGroup, message.SearchText, Input.DisplayName, this);
        }

        public void Initialize(WirelessInputObservable input)
        {
            // A null input leaves the view model unchanged.
            if (input == null) {
                return;
            }

            Input = input;
            _type.Text = input.WirelessDevice.ToString();
            _name.Value = input.Name;
            _name.Hint = input.WirelessDevice.ToString();
            _mode.SelectedItem = _mode.ComboBoxItems.SingleOrDefault(e => (InputMode)e == input.Mode);
            Input.ResponseType = input.ResponseType;
            // Permanent interlocking is shown by selecting the pseudo response type -1, which the
            // response type change action treats as the locked state.
            _responseType.SelectedItem = input.IsInterlockingPermanent ? (object)(InputResponseType)(-1) : _responseType.ComboBoxItems.SingleOrDefault(e => (InputResponseType)e == input.ResponseType);
            _isInterlockingAfterTimeForExit.Checked = input.IsInterlockingAfterTimeForExit;
            // A stored delay of zero counts as unset, so the picker shows CpxInputDelay.Default
            // converted to seconds by TenMilisecondsToSeconds.
            double delay = input.Delay == 0 ? Application.Core.Utils.Converters.TenMilisecondsToSeconds(CpxInputDelay.Default) : input.Delay;
            _delay.LoadValueFrom(Application.Core.Models.TimeValue.TimeType.Seconds, delay);
            _isAlarmAfterTimeForExit.Checked = input.IsAlarmAfterTimeForExit;
            _isIgnoreDuringArming.Checked = input.IsIgnoreDuringArming;
            if (_context.CurrentContext.Properties.Support.Chime) {
                GeneralOptionsGroup.Items.Add(_isChime);
                _isChime.Checked = input.IsChime;
            }
            if (_context.CurrentContext.Properties.Support.AlarmUsingLED) {
                GeneralOptionsGroup.Items.Add(_isAlarmUsingLED);
                _isAlarmUsingLED.Checked = input.SignalAlarmWithLED;
            }
            GeneralOptionsGroup.Items.Add(_externalWiredDetector);
            // The external wired item is always added but is visible only for devices implementing
            // IDetectorWithExternalWired; a negative ExternalWiredDetector means off, so -1 shows
            // unchecked.
            _externalWiredDetector.IsVisible = Input.WirelessDevice is IDetectorWithExternalWired;
            _externalWiredDetector.Checked = input.ExternalWiredDetector >= 0;
            _veryFrequentAlarms.Checked = input.VeryFrequentAlarms;
            _interlockingDisruptionsInitialZero = !input.IsInterlocking || input.InterlockingDisruptions == 0;
            // The slider and check box are set inside the guard so their change actions do not
            // write partial values back; SetInterlocking below then runs once with both final
            // values.
            _noActions++;
            _interlockingDisruptionsSlider.Value = input.InterlockingDisruptions;
            _isInterlocking.Checked = input.IsInterlocking;
            Input.IsLocked = input.IsInterlockingPermanent;
            _noActions--;
            SetInterlocking();
            RefreshPartitions();
        }

        public IInput Connector => Input;

        /// <summary>
        /// Initialize appends to GeneralOptionsGroup.Items and assumes the groups exist, so these
        /// lists must be built before Initialize runs.
        /// </summary>
        void InitializeGroups()
        {
            GeneralOptionsGroup.Items = new List<ListItemModel> { _type, _name, _zoneNumber, _isLocked, _responseType, _delay, _isAlarmAfterTimeForExit, _isIgnoreDuringArming, _veryFrequentAlarms };
            _isInterlocking.Items = new List<ListItemModel>() { _interlockingDisruptionsSlider };
            InterlockinGroup.Items = new List<ListItemModel> { _isInterlocking, _isInterlockingAfterTimeForExit };
            InitializePartitions();
        }

        void AddActions()
        {
            _name.ChangeStateAction = () => {
                Input.Name = _name.Value;
            };
            _mode.ChangeStateAction = () => {
                // The type test on the observable value means a null or non-mode selection leaves
                // Input.Mode unchanged.
                if (_mode.SelectedItemObservable is InputMode) {
                    var mode = (InputMode)_mode.SelectedItem;
                    Input.Mode = mode;
                }
            };
            _responseType.ChangeStateAction = () => {
                if (_responseType.SelectedItemObservable is InputResponseType) {
                    var responseType = (InputResponseType)_responseType.SelectedItem;

                    // The delay is shown only for entry-type responses; UpdateContext writes zero
                    // for a hidden delay. For example, choosing Tamper24h hides the delay,
                    // ignore-during-arming and alarm-after-exit items.
                    _delay.IsVisible = responseType == InputResponseType.Delayed || responseType == InputResponseType.NightWithPrealarm || responseType == InputResponseType.Fire24h || responseType == InputResponseType.InteriorDelayed;
                    _isIgnoreDuringArming.IsVisible = responseType != InputResponseType.Tamper24h && responseType != InputResponseType.Fire24h && responseType != InputResponseType.WaterLeakage24h && responseType != InputResponseType.Gas24h;
                    _isAlarmAfterTimeForExit.IsVisible = responseType != InputResponseType.Tamper24h && responseType != InputResponseType.Fire24h;

                    // The -1 pseudo-value hides every response option and shows the lock check
                    // box. Input.ResponseType is left as it was so that unlocking can restore it.
                    if ((int)responseType == -1) {
                        Input.IsInterlockingPermanent = true;
                        _isLocked.IsVisible = true;
                        _isLocked.Checked = true;
                        _responseType.IsVisible = false;
                        _delay.IsVisible = false;
                        _isIgnoreDuringArming.IsVisible = false;
                        _isAlarmAfterTimeForExit.IsVisible = false;
                        _isAlarmUsingLED.IsVisible = false;
                        _veryFrequentAlarms.IsVisible = false;
                        _externalWiredDetector.IsVisible = false;
                    } else {
                        Input.ResponseType = responseType;
                        Input.IsInterlockingPermanent = false;
                        _responseType.IsVisible = true;
                        _isLocked.IsVisible = false;
                        _isAlarmUsingLED.IsVisible = !Input.IsOldTypeDetector;
                        _veryFrequentAlarms.IsVisible = !Input.IsOldTypeDetector;
                        _externalWiredDetector.IsVisible = Input.WirelessDevice is IDetectorWithExternalWired;
                    }
                    // IsLocked always mirrors IsInterlockingPermanent after either branch.
                    Input.IsLocked = Input.IsInterlockingPermanent;
                }
            };
            // Only the check box passes true, so the default disruptions value is filled in only
            // when the user switches interlocking on, not when the slider moves.
            _isInterlocking.ChangeStateAction = () => { SetInterlocking(true); };
            _interlockingDisruptionsSlider.ChangeStateAction = () => { SetInterlocking(false); };
            _isInterlockingAfterTimeForExit.ChangeStateAction = () => { Input.IsInterlockingAfterTimeForExit = _isInterlockingAfterTimeForExit.Checked; };
            _isLocked.ChangeStateAction = () => {
                // Unchecking the lock reselects the remembered real response type; that fires the
                // response type action with a real value, which clears the permanent lock and
                // shows the options again.
                if (!_isLocked.Checked) {
                    _responseType.SelectedItem = Input.ResponseType;
                }
            };
            _delay.ChangeStateAction = () => {
                // The value is taken in seconds and truncated by the uint cast. The property
                // change for Input lets bindings that depend on the delay refresh.
                Input.Delay = (uint)_delay.SelectedValueObservableInCustomValueType.Value;
                RaisePropertyChanged(() => Input);
            };
            _isAlarmAfterTimeForExit.ChangeStateAction = () => { Input.IsAlarmAfterTimeForExit = _isAlarmAfterTimeForExit.Checked; };
            _isIgnoreDuringArming.ChangeStateAction = () => { Input.IsIgnoreDuringArming = _isIgnoreDuringArming.Checked; };
            _isChime.ChangeStateAction = () => { Input.IsChime = _isChime.Checked; };
            _isAlarmUsingLED.ChangeStateAction = () => {
                Input.SignalAlarmWithLED = _isAlarmUsingLED.Checked;
                // The setting is copied onto the device object as well when it supports LED
                // signalling, so both stay in step.
                if (Input.WirelessDevice is IDetectorWithLED dev) {
                    dev.SignalAlarmWithLED = _isAlarmUsingLED.Checked;
                }
            };
            _veryFrequentAlarms.ChangeStateAction = () => {
                Input.VeryFrequentAlarms = _veryFrequentAlarms.Checked;
                if (Input.WirelessDevice is IDetectorWithFrequentAlarms dev) {
                    dev.VeryFrequentAlarms = _veryFrequentAlarms.Checked;
                }
            };
            _externalWiredDetector.ChangeStateAction = () => {
                // When switched on, the external wired detector takes this input's own zone Id;
                // when off it is -1.
                Input.ExternalWiredDetector = _externalWiredDetector.Checked ? Input.Id : -1;
                if (Input.WirelessDevice is IDetectorWithExternalWired dev) {
                    dev.ExternalWiredDetector = Input.ExternalWiredDetector;
                }
            };
        }

        void UpdateZoneNumber()
        {
            // Nothing happens until the zone list has items and a selection.
            if (_zoneNumber.ComboBoxItems.Count == 0 || _zoneNumber.SelectedItemObservable == null) {
                return;
            }

            // The combo shows 1-based numbers, so selecting 5 sets Input.Id and the device Number
            // to 4.
            short number = (short)(Convert.ToInt32(_zoneNumber.SelectedItemObservable) - 1);
            if (Input.Id != number) {
                Input.Id = number;
                Input.WirelessDevice.Number = (uint)number;
                _name.Hint = Input.WirelessDevice.ToString();
                // The device number is updated before Reorder fires so that OrderKey already holds
                // the new value.
                Reorder?.Invoke();
                // A linked external wired detector follows the zone to its new Id.
                if (_externalWiredDetector.CheckedObservable) {
                    Input.ExternalWiredDetector = Input.Id;
                    if (Input.WirelessDevice is IDetectorWithExternalWired dev) {
                        dev.ExternalWiredDetector = Input.ExternalWiredDetector;
                    }
                }
            }
        }

        void UpdateZoneNumberList()
        {
            int zoneCount = _context.ObservableDevice.Counts.Zones;
            var items = new List<object>(zoneCount);
            for (int i = 0; i < zoneCount; i++) {
                // Because && binds tighter than ||, zone i is offered when no wireless input,
                // wireless output, wired input or smart device input uses it, or whenever it is
                // this input's own zone. For example, if a wired input holds index 2, item 3 is
                // omitted unless Input.Id is 2.
                if (!_context.ObservableDevice.WirelessInputs.Any(el => el.Id == i)
                  && !(_context.ObservableDevice.WirelessOutputs.Any(el => el.WirelessDevice.Number == i))
                  && !_context.ObservableDevice.WiredInputs.Any(el => el.Id == i)
                  && !_context.ObservableDevice.SmartDevices.OfType<ISmartDeviceInput>().Any(el => el.LineIn == i)
                  || Input.Id == i) {
                    if (_context.CurrentContext.Properties.Support.NamedLines) {
                        items.Add((NamedLine)(i + 1));
                    } else {
                        items.Add(i + 1);
                    }
                }
            }

            // The handler is detached while the items are replaced so that swapping the list
            // cannot call UpdateZoneNumber and move the input. Reselecting the current zone
            // afterwards is a no-op in UpdateZoneNumber because the Id is unchanged.
            _zoneNumber.ChangeStateAction -= UpdateZoneNumber;
            _zoneNumber.ComboBoxItems = items;
            _zoneNumber.ChangeStateAction += UpdateZoneNumber;
            _zoneNumber.SelectedItem = _zoneNumber.ComboBoxItems.FirstOrDefault(o => Convert.ToInt32(o) == (Input.Id + 1));
        }

        void SetInterlocking(bool setDefaultIfZero = false)
        {
            // The guard runs only at depth zero and raises the counter itself, so the slider
            // assignment below cannot call back into this method.
            if (_noActions == 0) {
                _noActions++;
                var interlocking = _isInterlocking.Checked;
                Input.IsInterlocking = interlocking;
                // The default is applied only when interlocking is on, the call came from the
                // check box, and the input started with zero disruptions.
                if (interlocking & setDefaultIfZero && _interlockingDisruptionsInitialZero) {
                    _interlockingDisruptionsInitialZero = false;
                    _interlockingDisruptionsSlider.Value = CpxInputInterlockingDisruptions.Default;
                }
                
                // The slider value is truncated to a byte.
                Input.InterlockingDisruptions = (byte)_interlockingDisruptionsSlider.Value;
                _noActions--;
            }
        }

        public void Remove()
        {
            // The closing of this view is handed to the message receiver as a callback.
            _messenger.Publish(new RemoveDeviceMessage(this, this, async () => await CloseCommand()));
        }

        public void UpdateContext(Application.Core.Domain.Device.IDevice device, bool validates = true)
        {
            // Only CPX devices are written; any other device type returns without changes.
            if (!(device is Application.Core.Domain.Device.CpxDevice.ICpxDevice cpx))
            {
                return;
            }

            var id = Input.Id;

            // Sections are rebuilt from scratch on every call, so entries from an earlier call,
            // such as a lock or external wired entry, do not linger.
            Input.SnapLSections.Clear();

            Input.AddOrUpdateSection(
                new SectionValue(SectionType.DeviceSerialNumber, Functions.WirelessDeviceSerialNumberToString(Input.WirelessDevice.SerialNumber, true)));
            Input.AddOrUpdateSection(
                new SectionValue(SectionType.InputOrOutputIndexADR, 1, Input.Id + 1));

            if (_externalWiredDetector.CheckedObservable) {
                // The external wired zone uses index 2 of the same section type as the zone above
                // and is also written 1-based.
                Input.SnapLSections.Add(new SectionValue(SectionType.InputOrOutputIndexADR, 2, Input.ExternalWiredDetector + 1));
            }

            Input.AddOrUpdateSection(
                new SectionValue(SectionType.VeryFrequentAlarms, Input.VeryFrequentAlarms ? 1 : 0));
            Input.AddOrUpdateSection(
                new SectionValue(SectionType.AlarmWithLED, Input.SignalAlarmWithLED ? 1 : 0));

            if (Input.IsInterlockingPermanent) {
                Input.AddOrUpdateSection(
                    new SectionValue(SectionType.InputLock));
            }

            // The Keeloq sync section is written only when the counter is nonzero.
            if (Input.WirelessDevice.KeeloqCounter.Sync != 0) {
                Input.AddOrUpdateSection(
                    new SectionValue(SectionType.DeviceKeelogCntrPacketSync, Input.WirelessDevice.KeeloqCounter.Sync));
            }

            var param = _memoryMapService.GetParam<CpxInputDelay>(device.Config, id);
            double delay = _delay.SelectedValueInCustomValueType.Value;

            // A hidden delay, for example with response type Alarm24h, is stored as zero whatever
            // the picker holds.
            if (!_delay.IsVisible) {
                delay = 0;
            }

            param.Value = (uint)Application.Core.Utils.Converters.SecondsToTenMiliseconds(delay);
            _memoryMapService.SetParam(device.Config, param);
            Input.AddOrUpdateSection(new SectionValue(SectionType.InputConfigDelay, param.Value));

            // Sensitivity is cleared only when the zone index falls inside the wired input range.
            if (id < _context.ObservableDevice.Counts.WiredInputs) {
                var param2 = _memoryMapService.GetParam<CpxInputSensitivity>(device.Config, id);
                param2.Value = 0;
                _memoryMapService.SetParam(device.Config, param2);
            }

            var options = _memoryMapService.GetParam<CpxInputOptions>(device.Config, id);
            options.IsInterlockingAfterTimeForExit = _isInterlockingAfterTimeForExit.Checked;
            options.IsAlarmAfterTimeForExit = _isAlarmAfterTimeForExit.Checked;
            options.IsIgnoreDuringArming = _isIgnoreDuringArming.Checked;
            options.IsChime = _isChime.Checked;
            // The zone is always written as enabled.
            options.IsDisabled = false;

            _memoryMapService.SetParam(device.Config, options);
            Input.AddOrUpdateSection(new SectionValue(SectionType.InputCustomMode, options.Value));

            // UpdatePartitionContext reads back the options just stored, so both the option flags
            // and the partition bits end up in the record and in the InputCustomMode section.
            UpdatePartitionContext(device, id);

            var modeParam = _memoryMapService.GetParam<CpxInputMode>(device.Config, id);
            // With no mode selected, Basic is written.
            modeParam.Mode = (InputMode?)_mode.SelectedItemObservable ?? InputMode.Wireless;
            // The lock flag comes from the -1 pseudo response type, while the response type
            // parameter below uses Input.ResponseType, which still holds the last real type.
            modeParam.IsInterlockingPermanent = (int)(InputResponseType)_responseType.SelectedItemObservable == -1;

            _memoryMapService.SetParam(device.Config, modeParam);
            Input.AddOrUpdateSection(new SectionValue(SectionType.InputMode, modeParam.Value));

            var responseTypeParam = _memoryMapService.GetParam<CpxInputResponseType>(device.Config, id);
            responseTypeParam.Value = (byte)Input.ResponseType;

            _memoryMapService.SetParam(device.Config, responseTypeParam);
            Input.AddOrUpdateSection(new SectionValue(SectionType.InputResponseType, responseTypeParam.Value));

            var disruptionsParam = _memoryMapService.GetParam<CpxInputInterlockingDisruptions>(device.Config, id);
            disruptionsParam.Value = (byte)_interlockingDisruptionsSlider.Value;

            _memoryMapService.SetParam(device.Config, disruptionsParam);
            Input.AddOrUpdateSection(new SectionValue(SectionType.InterlockingTime, disruptionsParam.Value));

            var nameParam = _memoryMapService.GetParam<CpxInputName>(device.Config, id);
            nameParam.Value = _name.Value;

            _memoryMapService.SetParam(device.Config, nameParam);
            Input.AddOrUpdateSection(new SectionValue(SectionType.DefLogicName, nameParam.Value));

            // The new wireless input is given the same section list object that was just built,
            // and is then appended to the CPX device.
            var p = Application.Core.Factories.InputFactory.GetWirelessInput(Input);
            p.SnapLSections = Input.SnapLSections;
            cpx.WirelessInputs.Add(p);
        }
        /// <summary>
        /// Rewrites the partition bits in the input options record. For each partition index below
        /// the device's count, the bit is set only when Partitions has that key with true; missing
        /// keys clear the bit. The bitmask from Functions.GetPartitionsMask is then stored as a
        /// separate section.
        /// </summary>
        void UpdatePartitionContext(Application.Core.Domain.Device.IDevice device, short id)
        {
            var recordInput = _memoryMapService.GetParam<CpxInputOptions>(device.Config, id);

            for (short i = 0; i < device.Counts.Partitions; i++) {
                bool s = Input.Partitions.ContainsKey(i) && Input.Partitions[i];
                recordInput.SetPartition(i, s);
            }

            _memoryMapService.SetParam(device.Config, recordInput);
            Input.AddOrUpdateSection(new SectionValue(SectionType.InputCustomMode, recordInput.Value));
            Input.AddOrUpdateSection(new SectionValue(SectionType.LocalPartitionSettings, Functions.GetPartitionsMask(Input.Partitions)));
        }
    }
}
