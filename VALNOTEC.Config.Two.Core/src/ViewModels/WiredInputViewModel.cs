/*
 * Edits one wired zone input. Initialize copies a CpxWiredInputObservable into list-item controls,
 * and each control's change action writes user edits back into that observable. The shared
 * _noActions counter blocks those actions and messages while values are loaded in code.
 * ViewAppearing rebuilds the zone number choices from the lines that other inputs, outputs and
 * smart devices already use. In TEOL mode it pins both zone numbers to a fixed pair instead.
 * UpdateContext writes the settings into the device's memory map parameters, mirrors each value as
 * a section on the input, and adds a wired input built from it to the device.
 */
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.SmartDevices;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.MvvmApp.ViewModels.Contexts;
using Application.Core.ObservableDevice.Providers;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Interfaces;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Factories;
using Application.Core.Resources;
using Application.Core.Models;
using Application.Core.Domain.WirelessDevices;
using Application.Core.MvvmApp.ViewModels.EditModels;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class WiredInputViewModel :
        DeviceWithPartitionsViewModel,
        IOrderedViewModel<uint>,
        IGroupedModel,
        IInitializableViewModel<CpxWiredInputObservable>,
        ISmartRuleConnector<IInput>,
        ISearchViewModel,
        IContextUpdater
    {
        #region Private fields

        /// <summary>
        /// Groups shown on the screen; Search scans these two and the partitions group.
        /// </summary>
        private GroupListItemModel _generalOptionsGroup;
        private GroupListItemModel _interlockinGroup;

        private readonly TextListItemModel _name;
        private readonly ComboBoxListItemModel _zoneNumber;
        /// <summary>
        /// Second zone of a TEOL pair; UpdateTEOLZoneInfo shows it only while the mode is TEOL.
        /// </summary>
        private readonly ComboBoxListItemModel _zoneNumberTEOL;
        private readonly ComboBoxListItemModel _mode;
        private readonly ComboBoxListItemModel _responseType;
        /// <summary>
        /// Shown only while the response type is Interlocking; unchecking it restores the response
        /// type that Input still holds.
        /// </summary>
        private readonly CheckableListItemModel _isLocked;
        private readonly CheckableListItemModel _isInterlocking;
        private readonly CheckableListItemModel _isInterlockingAfterTimeForExit;
        private readonly ComboBoxTimeItemModel _delay;
        private readonly ComboBoxTimeItemModel _sensitivity;
        private readonly CheckableListItemModel _isAlarmAfterTimeForExit;
        private readonly CheckableListItemModel _isIgnoreDuringArming;
        private readonly CheckableListItemModel _isChime;
        /// <summary>
        /// Nested under _isInterlocking by InitializeGroups; its value is written as a byte
        /// disruption count.
        /// </summary>
        private readonly SliderListItemModel _interlockingDisruptionsSlider;

        private CpxWiredInputObservable _input;
        private readonly IMemoryMapService _memoryMapService;
        /// <summary>
        /// Suppression counter: while it is nonzero, the response type action returns early, the
        /// mode action publishes no message and SetInterlocking does nothing.
        /// </summary>
        private int _noActions;
        /// <summary>
        /// True when the loaded input had interlocking off or a zero count; the first time
        /// interlocking is enabled from the checkbox, the slider is then set to the default instead
        /// of staying at zero.
        /// </summary>
        private bool _interlockingDisruptionsInitialZero;

        #endregion

        #region Public properties

        /// <summary>
        /// Partitions live on Input, so Input must be set (by Initialize) before these are read.
        /// </summary>
        public override IDictionary<short, bool> Partitions => Input.Partitions;

        public override IList<Models.ListModels.ListItemPartitionModel> PartitionsInfo
        {
            get => Input.PartitionInfo;
            set => Input.PartitionInfo = value;
        }

        public GroupListItemModel GeneralOptionsGroup
        {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value);
        }

        public GroupListItemModel InterlockinGroup
        {
            get => _interlockinGroup;
            set => SetProperty(ref _interlockinGroup, value);
        }

        /// <summary>
        /// Every InputResponseType value ordered by its integer value; a new list is built on each
        /// access.
        /// </summary>
        private static List<object> ResponseTypesAll =>
            Enum.GetValues(typeof(InputResponseType)).Cast<int>().OrderBy(e => e)
                .Cast<InputResponseType>().Cast<object>().ToList();

        /// <summary>
        /// Subset offered when the context has no wireless device support; also a new list on each
        /// access.
        /// </summary>
        private static List<object> ResponseTypesNonWireless => new List<object>
        {
            InputResponseType.Locked,
            InputResponseType.Instant,
            InputResponseType.Delayed,
            InputResponseType.BurglarySilent24h,
            InputResponseType.WaterLeakage24h,
            InputResponseType.Perimeter,
            InputResponseType.InteriorDelayed,
            InputResponseType.ArmingDisarming,
            InputResponseType.Burglary24h,
            InputResponseType.Tamper24h,
            InputResponseType.Fire24h,
            InputResponseType.Gas24h
        };

        public CpxWiredInputObservable Input
        {
            get => _input;
            set => SetProperty(ref _input, value);
        }

        /// <summary>
        /// The setter ignores assignments, so the title always follows the input's display name and
        /// number.
        /// </summary>
        public override string Title
        {
            get => Input.DisplayNameWithNumber;
            set { }
        }

        public IInput Connector => Input;

        /// <summary>
        /// Zero-based Id; UpdateZoneNumber raises Reorder whenever it changes so a list sorted by
        /// this key can re-sort.
        /// </summary>
        public uint OrderKey => (uint)Input.Id;

        public event System.Action Reorder;

        public ModelGroup Group { get; set; }

        /// <summary>
        /// Set through UpdateConnectedTEOL and read only by UpdateTEOLZoneInfo.
        /// </summary>
        public object ConnectedTEOLModel { get; private set; }

        #endregion

        public void Search(BaseViewModel sender, Application.Core.MvvmApp.Messages.SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            SearchAssistant.AddGroup(sender, _generalOptionsGroup, searchedElementGroup, message.SearchText,
                Input.DisplayName, this);
            SearchAssistant.AddGroup(sender, _interlockinGroup, searchedElementGroup, message.SearchText,
                Input.DisplayName, this);
            SearchAssistant.AddGroup(sender, _partitionsGroup, searchedElementGroup, message.SearchText,
                Input.DisplayName, this);
        }

        /// <summary>
        /// Order matters: the zone list depends on Input.Mode, and the TEOL info step may then
        /// restrict the mode and sensitivity choices. The mode action also calls this when the mode
        /// leaves TEOL, to rebuild the full zone list.
        /// </summary>
        public override void ViewAppearing()
        {
            RefreshPartitions();
            UpdateZoneNumberList();
            UpdateTEOLZoneInfo();
        }

        public void Remove()
        {
            // The message carries a callback that closes this screen once removal goes ahead.
            _messenger.Publish(new RemoveDeviceMessage(this, this, async () => { await CloseCommand(); }));
        }

        #region Private methods

        /// <summary>
        /// Info text has three cases: empty when nothing is connected, wired when the partner is a
        /// WiredInputViewModel, and wireless for any other model.
        /// </summary>
        private void UpdateTEOLZoneInfo()
        {
            _zoneNumberTEOL.IsVisible = Input.Mode == InputMode.TEOL;
            if (ConnectedTEOLModel == null)
            {
                _zoneNumberTEOL.Info = Resource.ZoneTEOLBInactiveEmpty;
                return;
            }

            switch (ConnectedTEOLModel)
            {
                case WiredInputViewModel teolInput:
                    _zoneNumberTEOL.Info = Resource.ZoneTEOLBActiveWired;
                    // Ids at or above AddToTEOLInput are the B half of a pair. The B half may only
                    // be TEOL and must match its partner's sensitivity.
                    if (Input.Id >= Constants.AddToTEOLInput)
                    {
                        // With the action removed, this mode combo no longer writes to Input or
                        // publishes mode messages afterwards.
                        _mode.ChangeStateAction = null;
                        _mode.ComboBoxItems = new List<object> { InputMode.TEOL };

                        // Takes the partner's sensitivity. If it matches no preset TimeElement, a
                        // custom time value becomes the only choice and is selected.
                        var sensitivity = teolInput.Input.Sensitivity;
                        var timeElement = TimeElementFactory.GetTimeElement(
                           _sensitivity.CustomValueType, sensitivity);

                        if (timeElement == TimeElement.Custom)
                        {
                            var customTimeValue = new TimeValue(
                                _sensitivity.CustomValueType, sensitivity)
                                .AsTimeType(_sensitivity.CustomValueType);

                            _sensitivity.CustomValue = customTimeValue;

                            _sensitivity.ComboBoxItems = new List<object>
                            {
                                customTimeValue
                            };

                            _sensitivity.SetSelectedValueTo(customTimeValue);
                            // Returns so the preset branch below does not replace the custom list.
                            return;
                        }

                        _sensitivity.ComboBoxItems = new List<object> { timeElement };
                        _sensitivity.SelectedItem = _sensitivity.ComboBoxItems.First();
                    }

                    break;
                default:
                    _zoneNumberTEOL.Info = Resource.ZoneTEOLBInactiveWireless;
                    break;
            }
        }

        public void UpdateConnectedTEOL(object teolModel)
        {
            ConnectedTEOLModel = teolModel;
        }
        #endregion

        #region Init

        /// <summary>
        /// A null input is ignored and leaves the screen without an Input.
        /// </summary>
        public void Initialize(CpxWiredInputObservable input)
        {
            if (input == null)
            {
                return;
            }

            Input = input;

            _name.Value = input.Name;
            _name.Hint = input.DisplayName;
            // The counter is raised while the mode combo is filled and selected, so the mode
            // action publishes no InputModeChangedMessage during loading.
            _noActions += 1;

            //DashBoard supports only diagnostic result but doesn't support settings TEOL.
            if (_context.CurrentContext.Properties.Support.TEOL)
                _mode.ComboBoxItems.Add(InputMode.TEOL);
            // If the stored mode is not in the list, SingleOrDefault leaves nothing selected.
            _mode.SelectedItem = _mode.ComboBoxItems.SingleOrDefault(e => (InputMode)e == input.Mode);
            _responseType.ComboBoxItems = _context.CurrentContext.Properties.Support.WirelessDevice
                ? ResponseTypesAll
                : ResponseTypesNonWireless;
            _noActions -= 1;
            // A stored response type that this panel does not offer is reset to value 0. For
            // example, this happens on a context without wireless support when the stored type is
            // outside ResponseTypesNonWireless.
            if (_responseType.ComboBoxItems.SingleOrDefault(e => (InputResponseType)e == input.ResponseType) == null)
            {
                input.ResponseType = 0;
            }

            Input.ResponseType = input.ResponseType;
            // Permanent interlocking shows Locked in the combo, whatever type is stored. The
            // counter is already back to zero here, so this selection is not blocked by it.
            _responseType.SelectedItem = input.IsInterlockingPermanent ? InputResponseType.Locked :
                _responseType.ComboBoxItems.SingleOrDefault(e => (InputResponseType)e == input.ResponseType);

            _isInterlockingAfterTimeForExit.Checked = input.IsInterlockingAfterTimeForExit;
            // A stored delay of zero loads CpxInputDelay.Default converted from tens of
            // milliseconds to seconds; any other stored value is loaded as it is.
            var cpxInputDelayDefault =
                input.Delay == 0
                    ? Converters.TenMilisecondsToSeconds(CpxInputDelay.Default)
                    : input.Delay;
            _delay.LoadValueFrom(cpxInputDelayDefault);
            var sensitivity = input.Sensitivity;
            _sensitivity.LoadValueFrom(sensitivity);
            _isAlarmAfterTimeForExit.Checked = input.IsAlarmAfterTimeForExit;
            _isIgnoreDuringArming.Checked = input.IsIgnoreDuringArming;
            // The chime row is appended only when supported. Otherwise _isChime keeps its
            // unchecked state, which UpdateContext still writes.
            if (_context.CurrentContext.Properties.Support.Chime)
            {
                GeneralOptionsGroup.Items.Add(_isChime);
                _isChime.Checked = input.IsChime;
            }

            // The slider and checkbox are loaded with the counter raised, so their actions reach
            // SetInterlocking and return. The explicit SetInterlocking call afterwards then writes
            // the loaded state once.
            _noActions += 1;
            // Example: IsInterlocking false with a count of 3 gives true, so re-enabling
            // interlocking later sets the default count.
            _interlockingDisruptionsInitialZero = !input.IsInterlocking || input.InterlockingDisruptions == 0;
            _interlockingDisruptionsSlider.Value = input.InterlockingDisruptions;
            _isInterlocking.Checked = input.IsInterlocking;
            Input.IsLocked = input.IsInterlockingPermanent;
            _noActions -= 1;
            SetInterlocking();
            RefreshPartitions();
        }

        /// <summary>
        /// Initialize appends the chime row to GeneralOptionsGroup.Items, so this list must be
        /// built before Initialize or that row is lost.
        /// </summary>
        private void InitializeGroups()
        {
            GeneralOptionsGroup.Items = new List<ListItemModel>
            {
                _name,
                _zoneNumber,
                _zoneNumberTEOL,
                _isLocked,
                _responseType,
                _mode,
                _delay,
                _sensitivity,
                _isAlarmAfterTimeForExit,
                _isIgnoreDuringArming
            };
            // The slider is a child of the interlocking checkbox, not a row of its own.
            _isInterlocking.Items = new List<ListItemModel>
            {
                _interlockingDisruptionsSlider
            };
            InterlockinGroup.Items = new List<ListItemModel>
            {
                _isInterlocking,
                _isInterlockingAfterTimeForExit
            };

            InitializePartitions();
        }

        /// <summary>
        /// Wires each control so that user edits are written straight into Input.
        /// </summary>
        private void AddActions()
        {
            _name.ChangeStateAction = () =>
            {
                Input.Name = _name.Value;
            };

            _mode.ChangeStateAction = () =>
            {
                // Ignores selections that are not an InputMode, such as a cleared selection.
                if (!(_mode.SelectedItem is InputMode))
                {
                    return;
                }

                var modeFrom = Input.Mode;
                var modeTo = (InputMode)_mode.SelectedItemObservable;
                Input.Mode = modeTo;

                // The label is reset first so repeated switches into TEOL do not keep appending "
                // A".
                _zoneNumber.Text = Resource.ZoneNumber;

                if (modeTo == InputMode.TEOL)
                {
                    _zoneNumber.Text += " A";
                    _zoneNumberTEOL.IsVisible = true;
                }
                else
                {
                    // Leaving TEOL rebuilds the zone number list and TEOL info through
                    // ViewAppearing.
                    ViewAppearing();
                }

                // The message is sent only for user changes, with both the previous and the new
                // mode.
                if (_noActions == 0)
                {
                    _messenger.Publish(new InputModeChangedMessage(this)
                    {
                        FromMode = modeFrom,
                        ToMode = modeTo,
                        InputElement = this
                    });
                }
            };

            _responseType.ChangeStateAction = () =>
            {
                // Skips all visibility rules while values are being loaded.
                if (_noActions > 0)
                {
                    return;
                }

                if (!(_responseType.SelectedItem is InputResponseType))
                {
                    return;
                }

                var responseType = (InputResponseType)_responseType.SelectedItemObservable;

                // Example: Fire24h shows the delay and hides both ignore-during-arming and
                // alarm-after-exit. Instant shows ignore-during-arming and alarm-after-exit
                // and hides the delay.
                _delay.IsVisible = responseType == InputResponseType.Delayed
                                   || responseType == InputResponseType.InteriorDelayed
                                   || responseType == InputResponseType.Fire24h
                                   || responseType == InputResponseType.NightWithPrealarm;
                _isIgnoreDuringArming.IsVisible = responseType != InputResponseType.Tamper24h
                                                  && responseType != InputResponseType.Fire24h
                                                  && responseType != InputResponseType.WaterLeakage24h
                                                  && responseType != InputResponseType.Gas24h;
                _isAlarmAfterTimeForExit.IsVisible = responseType != InputResponseType.Tamper24h
                                                     && responseType != InputResponseType.Fire24h;

                // The Interlocking branch does not change Input.ResponseType, so the previous type
                // stays stored and the lock checkbox can restore it.
                if (responseType == InputResponseType.Locked)
                {
                    Input.IsInterlockingPermanent = true;
                    _isLocked.IsVisible = true;
                    _isLocked.Checked = true;
                    _mode.IsVisible = false;
                    _responseType.IsVisible = false;
                    _sensitivity.IsVisible = false;
                    _delay.IsVisible = false;
                    _isIgnoreDuringArming.IsVisible = false;
                    _isAlarmAfterTimeForExit.IsVisible = false;
                }
                else
                {
                    _mode.IsVisible = true;
                    _sensitivity.IsVisible = true;
                    _responseType.IsVisible = true;
                    _isLocked.IsVisible = false;
                    Input.ResponseType = responseType;
                    Input.IsInterlockingPermanent = false;
                }

                // IsLocked always mirrors the permanent-interlocking flag after any response type
                // change.
                Input.IsLocked = Input.IsInterlockingPermanent;
            };
            _isInterlocking.ChangeStateAction = () =>
            {
                // Passes true so that the first user enabling can apply the default disruption
                // count.
                SetInterlocking(true);
            };

            _interlockingDisruptionsSlider.ChangeStateAction = () =>
            {
                SetInterlocking();
            };

            _isInterlockingAfterTimeForExit.ChangeStateAction = () =>
            {
                Input.IsInterlockingAfterTimeForExit = _isInterlockingAfterTimeForExit.Checked;
            };

            _isLocked.ChangeStateAction = () =>
            {
                // Only unchecking has an effect: it reselects the stored response type and clears
                // both permanent and locked flags.
                if (!_isLocked.Checked)
                {
                    _responseType.SelectedItem = Input.ResponseType;
                    Input.IsInterlockingPermanent = false;
                    Input.IsLocked = false;
                }
            };

            _delay.ChangeStateAction = () =>
            {
                Input.Delay = (uint)_delay.SelectedValueObservableInCustomValueType.Value;
                // Raising a change for Input itself lets bindings on the whole input object
                // refresh after the delay changes.
                RaisePropertyChanged(() => Input);
            };

            _sensitivity.ChangeStateAction = () =>
            {
                Input.Sensitivity = (uint)_sensitivity.SelectedValueObservableInCustomValueType.Value;
            };

            _isAlarmAfterTimeForExit.ChangeStateAction = () =>
            {
                Input.IsAlarmAfterTimeForExit = _isAlarmAfterTimeForExit.Checked;
            };

            _isIgnoreDuringArming.ChangeStateAction = () =>
            {
                Input.IsIgnoreDuringArming = _isIgnoreDuringArming.Checked;
            };

            _isChime.ChangeStateAction = () =>
            {
                Input.IsChime = _isChime.Checked;
            };
        }

        private void UpdateZoneNumber()
        {
            if (_zoneNumber.ComboBoxItems.Count == 0
                || _zoneNumber.SelectedItemObservable == null)
            {
                return;
            }

            // The combo shows 1-based numbers while Id is 0-based: selecting 3 gives Id 2.
            var zoneNumber = (short)(Convert.ToInt32(_zoneNumber.SelectedItemObservable) - 1);

            // An unchanged number returns early, so Reorder is raised only on a real change.
            if (Input.Id == zoneNumber)
            {
                return;
            }

            Input.Id = zoneNumber;
            _name.Hint = Input.DisplayName;
            Reorder?.Invoke();
        }

        private void UpdateZoneNumberList()
        {
            var includeNamedLine = _context.CurrentContext.Properties.Support.NamedLines;
            // In TEOL mode both halves get a single fixed entry and no change action, so the zone
            // number cannot be edited there.
            if (Input.Mode == InputMode.TEOL)
            {
                _zoneNumber.ChangeStateAction = null;
                _zoneNumberTEOL.ChangeStateAction = null;
                // Example for the A half with Id 2: zone A shows 3 and zone B shows 3 +
                // AddToTEOLInput. The B half subtracts the same offset to show its partner.
                if (Input.Id < Constants.AddToTEOLInput)
                {
                    var first = (object)(Input.Id + 1);
                    var second = (object)(Input.Id + Constants.AddToTEOLInput + 1);
                    if (includeNamedLine)
                    {
                        first = (NamedLine)(Input.Id + 1);
                        second = (NamedLine)(Input.Id + Constants.AddToTEOLInput + 1);
                    }

                    _zoneNumber.ComboBoxItems = new List<object>
                     {
                        first
                     };
                    _zoneNumberTEOL.ComboBoxItems = new List<object>
                     {
                         second
                     };
                }
                else
                {
                    var first = (object)(Input.Id - Constants.AddToTEOLInput + 1);
                    var second = (object)(Input.Id + 1);
                    if (includeNamedLine)
                    {
                        first = (NamedLine)(Input.Id - Constants.AddToTEOLInput + 1);
                        second = (NamedLine)(Input.Id + 1);
                    }
                    _zoneNumber.ComboBoxItems = new List<object>
                    {
                        first
                    };
                    _zoneNumberTEOL.ComboBoxItems = new List<object>
                    {
                        second
                    };
                }

                _zoneNumber.SelectedItem = _zoneNumber.ComboBoxItems.First();
                _zoneNumberTEOL.SelectedItem = _zoneNumberTEOL.ComboBoxItems.First();
                _name.Hint = Input.DisplayName;
                return;
            }

            // Offers each line from 0 up to the wired input count that no wireless input, wireless
            // output, other wired input or smart device input uses. Because && binds tighter than
            // ||, the input's own Id is always offered.
            var count = _context.ObservableDevice.Counts.WiredInputs;
            var zoneNumbers = new List<object>(count);
            for (var i = 0; i < count; i++)
            {
                if (!_context.ObservableDevice.WirelessInputs.Any(el => el.Id == i)
                    && !_context.ObservableDevice.WirelessOutputs.Any(el => el.WirelessDevice.Number == i)
                    && !_context.ObservableDevice.WiredInputs.Any(el => el.Id == i)
                    && !_context.ObservableDevice.SmartDevices.OfType<ISmartDeviceInput>().Any(el => el.LineIn == i)
                    || Input.Id == i)
                {
                    // Entries are NamedLine values when the context supports named lines, and
                    // plain 1-based integers otherwise.
                    if (includeNamedLine)
                    {
                        zoneNumbers.Add((NamedLine)(i + 1));
                    }
                    else
                    {
                        zoneNumbers.Add(i + 1);
                    }

                }
            }

            // The handler is detached while the list is replaced and reattached afterwards.
            // Removing it first also keeps UpdateZoneNumber from being attached twice across
            // repeated calls.
            _zoneNumber.ChangeStateAction -= UpdateZoneNumber;
            _zoneNumber.ComboBoxItems = zoneNumbers;
            _zoneNumber.ChangeStateAction += UpdateZoneNumber;

            // Selects the entry equal to Id + 1, or nothing if that number is not in the list.
            _zoneNumber.SelectedItem = _zoneNumber.ComboBoxItems
                .FirstOrDefault(o => Convert.ToInt32(o) == Input.Id + 1);
        }

        #endregion

        //Method to toggle between interlocking checkbox and disrupt(setting to
        //zero if it is interlocking = true) - only if previously it was zeroed because
        //the input was not interlocking
        private void SetInterlocking(bool setDefaultIfZero = false)
        {
            // The counter also guards against re-entry. Setting the slider below fires the slider
            // action, which calls back here and returns at once because this method has raised the
            // counter.
            if (_noActions != 0)
            {
                return;
            }
            _noActions += 1;
            var interlocking = _isInterlocking.Checked;
            Input.IsInterlocking = interlocking;

            //Making sure when enabling interlocking, after using it had been previously disabled, that the
            //disruption count is set to default, and not to zero leaving it to user's discretion.
            if (interlocking && setDefaultIfZero && _interlockingDisruptionsInitialZero)
            {
                // The flag is cleared so the default is applied only on the first enabling, and
                // later user choices of zero are kept.
                _interlockingDisruptionsInitialZero = false;
                _interlockingDisruptionsSlider.Value =
                    CpxInputInterlockingDisruptions.Default;
            }

            // The slider value is always written, even when interlocking is off.
            Input.InterlockingDisruptions = (byte)_interlockingDisruptionsSlider.Value;
            _noActions -= 1;
        }

        protected override void PartitionsChanged(PartitionsChangedMessage message)
        {
            // After the base handling, writes this input's partition bits into the current
            // context's memory map.
            base.PartitionsChanged(message);
            UpdatePartitionContext(_context.CurrentContext, Input.Id);
        }

        public void UpdateContext(IDevice device, bool validates = true)
        {
            var id = Input.Id;

            // Sections are cleared first, so each call rebuilds the whole set from the current
            // control values.
            Input.SnapLSections.Clear();
            Input.AddOrUpdateSection(new SectionValue(Application.Core.Domain.Snap.Packets.SectionType.NamedLine, 1000 + id));
            Input.AddOrUpdateSection(new SectionValue(Application.Core.Domain.Snap.Packets.SectionType.Unknown06, 1, id + 1));

            // The Interlock section is added only for permanent interlocking.
            if (Input.IsInterlockingPermanent)
            {
                Input.AddOrUpdateSection(new SectionValue(Application.Core.Domain.Snap.Packets.SectionType.Interlock));
            }

            var cpxInputDelay =
                _memoryMapService.GetParam<CpxInputDelay>(device.Config, id);
            var delaySelectedValue = _delay.SelectedValueInCustomValueType.Value;
            // A hidden delay is written as zero, whatever value the control still holds.
            if (!_delay.IsVisible)
            {
                delaySelectedValue = 0;
            }
            cpxInputDelay.Value = (uint)Converters.SecondsToTenMiliseconds(delaySelectedValue);

            _memoryMapService.SetParam(device.Config, cpxInputDelay);

            Input.AddOrUpdateSection(new SectionValue(
                Application.Core.Domain.Snap.Packets.SectionType.DelayValues,
                cpxInputDelay.Value));

            // IsDisabled is always written as false. UpdatePartitionContext below reads this
            // parameter again, sets the partition bits and adds the Option section once more.
            var cpxInputOptions =
                _memoryMapService.GetParam<CpxInputOptions>(device.Config, id);
            cpxInputOptions.IsInterlockingAfterTimeForExit = _isInterlockingAfterTimeForExit.Checked;
            cpxInputOptions.IsAlarmAfterTimeForExit = _isAlarmAfterTimeForExit.Checked;
            cpxInputOptions.IsIgnoreDuringArming = _isIgnoreDuringArming.Checked;
            cpxInputOptions.IsChime = _isChime.Checked;
            cpxInputOptions.IsDisabled = false;
            _memoryMapService.SetParam(device.Config, cpxInputOptions);

            Input.AddOrUpdateSection(new SectionValue(
                Application.Core.Domain.Snap.Packets.SectionType.Option,
                cpxInputOptions.Value));

            UpdatePartitionContext(device, id);

            // Only ids below the device's wired input count get a sensitivity parameter and
            // section.
            if (id < device.Counts.WiredInputs)
            {

                var sensitivity =
                    _memoryMapService.GetParam<CpxInputSensitivity>(
                        device.Config, id);
                var sensitivitySelectedValue = _sensitivity.SelectedValueInCustomValueType.Value;
                sensitivity.Value = (uint)Converters.MilisecondsToTenMiliseconds(sensitivitySelectedValue);
                _memoryMapService.SetParam(device.Config, sensitivity);

                Input.AddOrUpdateSection(new SectionValue(
                    Application.Core.Domain.Snap.Packets.SectionType.SensitivityValues,
                    sensitivity.Value));
            }

            //Set Mode
            var cpxInputMode =
                _memoryMapService.GetParam<CpxInputMode>(device.Config, id);
            // Both casts need a selected mode and response type; a null selection makes the cast
            // throw. The permanent-interlock bit comes from the combo, not from Input.
            cpxInputMode.Mode = (InputMode)_mode.SelectedItemObservable;
            cpxInputMode.IsInterlockingPermanent = (InputResponseType)_responseType.SelectedItemObservable == InputResponseType.Locked;
            _memoryMapService.SetParam(device.Config, cpxInputMode);

            Input.AddOrUpdateSection(new SectionValue(
                Application.Core.Domain.Snap.Packets.SectionType.InputMode,
                cpxInputMode.Value));

            //Response type
            var responseType =
                _memoryMapService.GetParam<CpxInputResponseType>(device.Config,
                    id);
            // Takes Input's stored type, which keeps the pre-interlocking value when Interlocking
            // is selected.
            responseType.Value = (byte)Input.ResponseType;
            _memoryMapService.SetParam(device.Config, responseType);

            Input.AddOrUpdateSection(new SectionValue(
                Application.Core.Domain.Snap.Packets.SectionType.ResponseType,
                responseType.Value));

            var interlockingDisruptions = _memoryMapService
                .GetParam<CpxInputInterlockingDisruptions>(device.Config, id);
            interlockingDisruptions.Value = (byte)_interlockingDisruptionsSlider.Value;
            _memoryMapService.SetParam(device.Config, interlockingDisruptions);

            Input.AddOrUpdateSection(new SectionValue(
                Application.Core.Domain.Snap.Packets.SectionType.InterlockingDisruptionsLimit,
                interlockingDisruptions.Value));

            //Set Name
            var cpxInputName =
                _memoryMapService.GetParam<CpxInputName>(device.Config, id);
            cpxInputName.Value = _name.Value;
            _memoryMapService.SetParam(device.Config, cpxInputName);

            Input.AddOrUpdateSection(new SectionValue(
                Application.Core.Domain.Snap.Packets.SectionType.Name,
                cpxInputName.Value));

            // Builds the device-side wired input from the observable, attaches the sections built
            // above and adds it to the device.
            var cpxWiredInput = InputFactory.GetCpxWiredInput(Input);
            cpxWiredInput.SnapLSections = Input.SnapLSections;

            device.WiredInputs.Add(cpxWiredInput);
        }

        /// <summary>
        /// Each partition index below the device's partition count is enabled only when
        /// Input.Partitions has that key set to true; a missing key clears the bit.
        /// </summary>
        private void UpdatePartitionContext(IDevice device, short id)
        {
            var cpxInputOptions =
                _memoryMapService.GetParam<CpxInputOptions>(device.Config, id);
            for (short i = 0; i < device.Counts.Partitions; i++)
            {
                var enable = Input.Partitions.ContainsKey(i) && Input.Partitions[i];
                cpxInputOptions.SetPartition(i, enable);
            }

            _memoryMapService.SetParam(device.Config, cpxInputOptions);

            Input.AddOrUpdateSection(new SectionValue(
                Application.Core.Domain.Snap.Packets.SectionType.Option,
                cpxInputOptions.Value));

            // The Area section carries the mask that Functions.GetPartitionsMask builds from the
            // same partition map.
            Input.AddOrUpdateSection(new SectionValue(
                Application.Core.Domain.Snap.Packets.SectionType.Area,
                Functions.GetPartitionsMask(Input.Partitions)));
        }
    }
}
