/*
 * Holds the editing state for one wireless output and writes it back to the panel. Initialize
 * loads the observable output into the name, type, duration and emergency-button rows while
 * _noActions is raised, so change callbacks do not write back half-loaded values. ViewAppearing
 * rebuilds the zone and output number lists from what other devices already use. The change
 * callbacks update the observable output through RefreshOutputParams and the number updaters.
 * UpdateContext then copies everything into the device's memory-map params and its upload
 * sections, and adds a domain output to the device.
 */
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Interfaces;
using Application.Core.MvvmApp.Enums;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.SmartRuleList;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models.Infos;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Services;
using MvvmCross.Base;
using Application.Core.Domain.WirelessDevices;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class WirelessOutputViewModel : DeviceWithPartitionsViewModel, IOrderedViewModel<uint>, IGroupedModel, IInitializableViewModel<CpxWirelessOutputObservable>, ISmartRuleConnector<IOutput>,
        ISearchViewModel, IContextUpdater
    {

        #region Private Members


        private GroupListItemModel _generalOptionsGroup;
        private CpxWirelessOutputObservable _output;
        private readonly TextListItemModel _name;
        private readonly ComboBoxListItemModel _zoneNumber;
        private readonly ComboBoxListItemModel _outputNumber;
        private readonly ComboBoxListItemModel _type;
        private readonly ComboBoxTimeItemModel _duration;
        private GroupListItemModel _emergencyButtonsGroup;
        private readonly CheckableWithIconListItemModel _isEmergencyButtonFire;
        private readonly CheckableWithIconListItemModel _isEmergencyButtonHelp;
        private readonly CheckableWithIconListItemModel _isEmergencyButtonPanic;
        private bool _emergencyButtonsGroupIsVisible;
        private readonly IMemoryMapService _memoryMapService;
        /// <summary>
        /// Nesting counter for programmatic changes. RefreshOutputParams does its work only while
        /// this is zero, and every code path that sets combo values itself raises and lowers it
        /// around those changes.
        /// </summary>
        private int _noActions;

        #endregion

        public override IDictionary<short, bool> Partitions => Output.Partitions;

        public override IList<ListItemPartitionModel> PartitionsInfo
        {
            get => Output.PartitionInfo;
            set => Output.PartitionInfo = value;
        }

        public GroupListItemModel GeneralOptionsGroup
        {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value);
        }

        public CpxWirelessOutputObservable Output
        {
            get => _output;
            set => SetProperty(ref _output, value);
        }


        /// <summary>
        /// When zones are available, outputs sort by their zone number. Otherwise they sort after
        /// every byte-sized number: for example Id 3 gives 256 + 3 = 259.
        /// </summary>
        public uint OrderKey => _zonesAvailable
            ? Output.WirelessDevice.Number
            : (uint)(byte.MaxValue + 1 + Output.Id);

        public virtual ModelGroup Group { get; set; }


        /// <summary>
        /// A new list is built on each call. The first entry is a placeholder that
        /// UpdateOutputDurationList swaps for the "always" element that matches the current type.
        /// The last entry is the always-active choice.
        /// </summary>
        private IList<object> GetDurationItems() => new List<object>
        {
            TimeElement.ALWAYS_BOTH_INACTIVE_ELEMENT,
            TimeElement.MINUTE_1,
            TimeElement.MINUTE_2,
            TimeElement.MINUTE_3,
            TimeElement.MINUTE_15,
            TimeElement.MINUTE_20,
            TimeElement.MINUTE_30,
            TimeElement.HOUR_1,
            TimeElement.HOUR_4,
            TimeElement.HOUR_8,
            TimeElement.HOUR_12,
            TimeElement.ALWAYS_ACTIVE_ELEMENT,
        };

        public override string Title => Output.DisplayNameWithNumber;

        public GroupListItemModel EmergencyButtonsGroup
        {
            get => _emergencyButtonsGroup;
            set => SetProperty(ref _emergencyButtonsGroup, value);
        }

        public bool EmergencyButtonsGroupIsVisible
        {
            get => _emergencyButtonsGroupIsVisible;
            set => SetProperty(ref _emergencyButtonsGroupIsVisible, value);
        }

        /// <summary>
        /// Controls whether the zone number row, the zone number list and zone-based ordering are
        /// used.
        /// </summary>
        private bool _zonesAvailable { get; set; }

     

        #region Constructors

        #endregion

        #region Interface Implementations

        public IOutput Connector => Output;
        public DeviceSupportedProperties Support { get; set; }

        #endregion

        #region Actions

        public event Action Reorder;

        #endregion

        #region Protected Methods

        protected override void PartitionsChanged(PartitionsChangedMessage obj)
        {
            base.PartitionsChanged(obj);
            // The partition options are written at the output's Id, the same index that
            // UpdateContext uses.
            UpdatePartitionContext(_context.CurrentContext, Output.Id);
        }

        #endregion

        public void Search(BaseViewModel sender, SearchMessage message,
            SearchedElementsGroup searchedElementGroup)
        {
            // Matches the general options and partitions groups, and also the serial number under
            // Details, so a search for a serial finds this output.
            SearchAssistant.AddGroup(sender, _generalOptionsGroup, searchedElementGroup, message.SearchText, Output.DisplayName, this);
            SearchAssistant.AddGroup(sender, _partitionsGroup, searchedElementGroup, message.SearchText, Output.DisplayName, this);

            SearchAssistant.AddSearchElement(sender, Resource.Details,
                $"{ Resource.SerialNumber}: { Output.WirelessDevice.SerialNumberReadable}", searchedElementGroup,
                message.SearchText, Output.DisplayName, this);

        }


        public override void ViewAppearing()
        {

            // The number lists are rebuilt on every appearance because other devices may have
            // taken or released numbers in the meantime. Duration items are filled only when
            // empty, which keeps the current selection.
            UpdateZoneNumberList();
            UpdateOutputNumberList();
            if (_duration.ComboBoxItems.Count == 0)
            {
                _duration.ComboBoxItems = GetDurationItems();
            }
            RefreshPartitions();
            UpdateOutputDurationList();
        }


        private void UpdateOutputDurationList()
        {

            // An item whose enum name starts with ALWAYS is one of the "always" elements. Such an
            // item means the output is bistable instead of timed.
            var half = Enum.GetName(typeof(TimeElement),_duration.SelectedItem).StartsWith("ALWAYS");
            var previousCustomValue = _duration.CustomValue;
            var customValuePrevious = _duration.CustomValue != null;
            var previousSelectedItemDuration = _duration.SelectedItem;
            var elementValue = GetAlwaysElementValue();
            var currentElement = (TimeElement)_duration.ComboBoxItems.First();
            // The counter is raised so that the selection changes made below do not re-enter
            // RefreshOutputParams.
            _noActions++;
            // The list is rebuilt only when its first entry no longer fits the type. For example,
            // after a change from RemoteArm to RemoteGate, ALWAYS_ARM_ELEMENT is replaced by
            // ALWAYS_GATE_ELEMENT.
            if (currentElement != elementValue)
            {
                var temp = _duration.ComboBoxItems.ToArray();
                temp[0] = GetAlwaysElementValue();
                _duration.ComboBoxItems[0] = GetAlwaysElementValue();
                // Assigning the list to itself, then an empty list with no selection, then the
                // copy, makes the combo drop and reload its items.
                _duration.ComboBoxItems = _duration.ComboBoxItems;
                _duration.ComboBoxItems = new List<object>();
                _duration.SelectedItem = null;
                _duration.ComboBoxItems = temp;

                // A previously selected "always" element moves to the new first entry, and a timed
                // choice is kept. A custom value is restored as it was.
                if (!customValuePrevious)
                {
                    _duration.SelectedItem = half
                        ? _duration.ComboBoxItems.First()
                        : previousSelectedItemDuration;


                }
                else
                {
                    _duration.CustomValue = previousCustomValue;
                }


            }
            _noActions--;
        }

        #region Private Methods

        /// <summary>
        /// Remote types map to their own "always" element. Every other type, and a selection that
        /// is not an OutputType, gets ALWAYS_BOTH_INACTIVE_ELEMENT.
        /// </summary>
        private TimeElement GetAlwaysElementValue()
        {
            if (_type.SelectedItem is OutputType)
            {
                switch ((OutputType)_type.SelectedItem)
                {
                    case OutputType.RemoteArm:
                        return TimeElement.ALWAYS_ARM_ELEMENT;
                    case OutputType.RemoteDisarm:
                        return TimeElement.ALWAYS_DISARM_ELEMENT;
                    case OutputType.RemoteHome:
                        return TimeElement.ALWAYS_HOME_ELEMENT;
                    case OutputType.RemotePanic:
                        return TimeElement.ALWAYS_PANIC_ELEMENT;
                    case OutputType.RemoteGate:
                        return TimeElement.ALWAYS_GATE_ELEMENT;
                    case OutputType.RemoteExit:
                        return TimeElement.ALWAYS_EXIT_ELEMENT;
                    default:

                        return TimeElement.ALWAYS_BOTH_INACTIVE_ELEMENT;
                }
            }
            return TimeElement.ALWAYS_BOTH_INACTIVE_ELEMENT;
        }

      
        #endregion

        #region Initialization

        public void Initialize(CpxWirelessOutputObservable output)
        {
            // A null output leaves the view model unchanged.
            if (output == null)
                return;

            Output = output;
            _name.Value = output.Name;
            _name.Hint = output.WirelessDevice.ToString();
            _noActions++;
            _duration.ComboBoxItems = GetDurationItems();
            // Selects the combo item equal to the stored type, or nothing when no item matches.
            _type.SelectedItem = _type.ComboBoxItems.SingleOrDefault(e => (OutputType)e == output.Type);


            var initialDuration = output.Duration;
            // A timed output with zero duration is preset to one minute. Its stored seconds are
            // then still loaded by LoadValueFrom below.
            if (initialDuration == 0 && !output.IsBistable)
            {
                _duration.SelectedItem = TimeElement.MINUTE_1;
            }
            if (output.IsBistable)
            {
                // A bistable output selects the "always" element for its type, so the type must be
                // selected before this point.
                _duration.SelectedItem = GetAlwaysElementValue();
            }
            else
            {
                _duration.LoadValueFrom(TimeValue.TimeType.Second, initialDuration);
            }

            // Reads Support, so Support must be assigned before Initialize.
            InitializeEmergencyButtons(output);

            _noActions--;
            // Runs once after loading, with the counter back at zero, to sync field visibility and
            // the output's bistable flag and duration.
            RefreshOutputParams();
            RefreshPartitions();
        }

        private void AddActions()
        {
            // Connects each editable row to the output. Name changes are copied directly, while
            // type, duration and output number changes go through RefreshOutputParams.
            _name.ChangeStateAction = () =>
            {
                Output.Name = _name.Value;
            };
            _type.ChangeStateAction = () =>
            {
                // Non-type selections are ignored. The None type hides both the partitions group
                // and the emergency buttons.
                if (!(_type.SelectedItemObservable is OutputType updatedType))
                    return;
                PartitionGroupIsVisible = updatedType != OutputType.None;
                EmergencyButtonsGroupIsVisible = Support.EmergencyButtons && updatedType != OutputType.None;
                Output.Type = updatedType;
                RefreshOutputParams();
                UpdateOutputDurationList();
            };

            _duration.ChangeStateAction = () =>
            {
                RefreshOutputParams();
            };

            _outputNumber.ChangeStateAction = () =>
            {
                // On panels with wireless sirens without zones, the zone selection follows the
                // output number selection.
                if (_context.CurrentContext.Properties.Support.WirelessSirenWithoutZones)
                    _zoneNumber.SelectedItem = _outputNumber.SelectedItem;
                RefreshOutputParams();
            };

        }

        /// <summary>
        /// Ignored while values are being set in code. Otherwise it derives IsBistable from the
        /// selected duration's name and hides the duration row for None and RemoteFire. It stores
        /// the selected duration and refreshes the duration list with the counter still raised.
        /// </summary>
        private void RefreshOutputParams()
        {
            if (_noActions == 0)
            {
                _noActions++;
                Output.IsBistable = Enum.GetName(typeof(TimeElement), _duration.SelectedItem).StartsWith("ALWAYS");
                var outputType = (OutputType)_type.SelectedItemObservable;
                _duration.IsVisible = outputType != OutputType.None && outputType != OutputType.RemoteFire;
                Output.Duration = (uint)_duration.SelectedValueObservableInCustomValueType.Value;
                UpdateOutputDurationList();
                _noActions--;
                // Help and panic buttons are hidden for bistable outputs, while the fire button
                // stays visible.
                _isEmergencyButtonHelp.IsVisible = !Output.IsBistable;
                _isEmergencyButtonPanic.IsVisible = !Output.IsBistable;
            }
        }

        private void UpdateZoneNumber()
        {
            if (!_zonesAvailable) return;
            if (_zoneNumber.ComboBoxItems.Count == 0 || _zoneNumber.SelectedItemObservable == null) return;
            var val = _zoneNumber.SelectedItemObservable as int?;
            if (!val.HasValue) return;
            // The combo shows zones counted from 1, and the device stores them counted from 0. For
            // example, selecting 5 stores Number 4.
            var newVal = (short)(val.HasValue ? val.Value - 1 : 0);
            if (Output.WirelessDevice.Number != newVal)
            {
                Output.WirelessDevice.Number = (uint)newVal;
                // The hint, the view and the ordering are refreshed only on a real change, because
                // OrderKey depends on Number.
                RaisePropertyChanged(() => Output);
                _name.Hint = Output.WirelessDevice.ToString();
                Reorder?.Invoke();
            }
        }

        /// <summary>
        /// Copies the three button states and picks the icon set based on whether KP32 is
        /// supported.
        /// </summary>
        private void InitializeEmergencyButtons(CpxWiredOutputObservable output)
        {
            _isEmergencyButtonFire.Checked = output.IsEmergencyButtonFire;
            _isEmergencyButtonFire.IconResourceName = Support.KP32 ? "KP32FireButton" : "KPFireButton";

            _isEmergencyButtonHelp.Checked = output.IsEmergencyButtonHelp;
            _isEmergencyButtonHelp.IconResourceName =
                Support.KP32 ? "KP32HelpButton" : "KPHelpButton";
            _isEmergencyButtonPanic.Checked = output.IsEmergencyButtonPanic;
            _isEmergencyButtonPanic.IconResourceName = Support.KP32 ? "KP32PanicButton" : "KPPanicButton";
        }

        private void UpdateZoneNumberList()
        {
            if (!_zonesAvailable) return;
            var maxWirelessZones = _context.ObservableDevice.Counts.Zones;
            var items = new List<object>(maxWirelessZones);
            for (var i = 0; i < maxWirelessZones; i++)
            {
                // Zone i is offered when no wireless input, wireless output, wired input or smart
                // input line uses it, or when it is this output's own zone. By precedence, the
                // own-zone test overrides all the other checks. For example, with zones 0 and 1
                // used by inputs and this output at 2, the list starts at 3.
                if (!_context.ObservableDevice.WirelessInputs.Any(el => el.Id == i) &&
                    !_context.ObservableDevice.WirelessOutputs.Any(el => el.WirelessDevice.Number == i) &&
                    !_context.ObservableDevice.WiredInputs.Any(el => el.Id == i) &&
                    !_context.ObservableDevice.SmartDevices.OfType<ISmartDeviceInput>().Any(el => el.LineIn == i) ||
                    Output.WirelessDevice.Number == i)
                    items.Add(i + 1);
            }
            // The handler is detached while the items are replaced so that clearing the old
            // selection does not write a zone. It is reattached before the current zone is
            // reselected.
            _zoneNumber.ChangeStateAction -= UpdateZoneNumber;
            _zoneNumber.ComboBoxItems = items;
            _zoneNumber.ChangeStateAction += UpdateZoneNumber;
            _zoneNumber.SelectedItem = _zoneNumber.ComboBoxItems.FirstOrDefault(o => (int)o == Output.WirelessDevice.Number + 1);
        }

        private void UpdateOutputNumber()
        {
            var device = _context.CurrentContext as ICpxDevice;
            if (device == null)
                return;
            if (_outputNumber.ComboBoxItems.Count == 0 || _outputNumber.SelectedItemObservable == null) return;
            var val = (int)_outputNumber.SelectedItemObservable;
            // Converts the displayed number to an Id through the device. Resync gets the number
            // minus one, so number 3 gives 2, and 0 stays 0.
            var newVal = (ushort)device.WirelessOutputNumberToId(val);
            Output.Id = newVal;
            Output.WirelessDevice.KeeloqCounter.Resync = (ushort)(val > 0 ? val - 1 : 0);
        }

        private void UpdateOutputNumberList()
        {
            var cpxDevice = _context.CurrentContext as ICpxDevice;
            if (cpxDevice == null) return;
            var context = _context.ObservableDevice;
            var maxWirelessOutputs = context.Counts.WirelessOutputs;
            var maxWiredOutputs = context.Counts.WiredOutputs;
            var items = new List<object>(maxWirelessOutputs);

            for (var i = 0; i < maxWirelessOutputs; i++)
            {
                // Smart device output lines count wired outputs first. For example, with 8 wired
                // outputs, wireless id 2 clashes with smart LineOut 10. The own Id is always kept
                // in the list.
                if (!_context.ObservableDevice.WirelessOutputs.Any(el => el.Id == i) &&
                    !_context.ObservableDevice.SmartDevices.OfType<ISmartDeviceOutput>().Any(el => el.LineOut == maxWiredOutputs + i) ||
                    Output.Id == i)
                {
                    var outNumber = cpxDevice.WirelessOutputIdToNumber(i);
                    items.Add(outNumber);
                }
            }

            // Handler detach and reattach follows the same pattern as in UpdateZoneNumberList.
            _outputNumber.ChangeStateAction -= UpdateOutputNumber;
            _outputNumber.ComboBoxItems = items;
            _outputNumber.ChangeStateAction += UpdateOutputNumber;
            _outputNumber.SelectedItem = _outputNumber.ComboBoxItems.FirstOrDefault(o => (int)o == cpxDevice.WirelessOutputIdToNumber(Output.Id));

        }

        private void InitializeGroups()
        {
            GeneralOptionsGroup.Items = new List<ListItemModel>
            {

                _name,
                _zoneNumber,
                _outputNumber,
                _type,
                _duration
            };
            EmergencyButtonsGroup.Items = new List<ListItemModel>
            {
                _isEmergencyButtonFire,
                _isEmergencyButtonHelp,
                _isEmergencyButtonPanic
            };

            // Without zones, the zone row is removed and the group is relabelled as an output
            // group.
            if (!_zonesAvailable)
            {
                GeneralOptionsGroup.Items.Remove(_zoneNumber);
                Group.GroupId = (int)GroupType.Output;
                Group.GroupTitle = Application.Core.Utils.Functions.EnumDescriptionToString(GroupType.Output);
            }

            InitializePartitions();
        }

        #endregion

        #region Commands

        public void Remove()
        {
            // Only publishes the request. The view closes only when the receiver runs the supplied
            // callback.
            _messenger.Publish(new RemoveDeviceMessage(this, this, async () =>
            {
                await CloseCommand();

            }));
        }

        #endregion

        #region Context

        /// <summary>
        /// Non-CPX devices are skipped. The upload sections are cleared and rebuilt from scratch,
        /// and the current Id is captured first so that every memory-map param below is read and
        /// written at the same index.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            var cpxDevice = device as ICpxDevice;
            if (cpxDevice == null) return;

            int initialId = Output.Id;
            Output.SnapLSections.Clear();

            Output.AddOrUpdateSection(new SectionValue(SectionType.WSerialNumber,
                Output.WirelessDevice.SerialNumber.WirelessDeviceSerialNumberToString(true)));
            Output.AddOrUpdateSection(new SectionValue(SectionType.WoNumber,
                            1, cpxDevice.WirelessOutputIdToNumber(Output.Id)));

            // The resync section is sent only when the sync counter is not zero.
            if (Output.WirelessDevice.KeeloqCounter.Sync != 0)
            {
                Output.AddOrUpdateSection(new SectionValue(SectionType.WoResync, Output.WirelessDevice.KeeloqCounter.Sync));
            }

            UpdatePartitionContext(device, initialId);

            var name = _memoryMapService.GetParam<CpxWirelessOutputName>(device.Config, initialId);
            name.Value = _name.Value;
            _memoryMapService.SetParam(device.Config, name);
            Output.AddOrUpdateSection(new SectionValue(SectionType.WoLabel, name.Value));

            var outputDurration = _memoryMapService.GetParam<CpxWirelessOutputDuration>(device.Config, initialId);
            // The duration combo's value is converted with SecondsToTenMiliseconds before it is
            // stored in the panel param.
            var newValue = Application.Core.Utils.Converters.SecondsToTenMiliseconds((uint)_duration.SelectedValueInCustomValueType.Value);

            outputDurration.Value = newValue;
            _memoryMapService.SetParam(device.Config, outputDurration);

            var type = _memoryMapService.GetParam<CpxWirelessOutputType>(device.Config, initialId);
            type.Value = (byte)(OutputType)_type.SelectedItemObservable;
            _memoryMapService.SetParam(device.Config, type);
            // SNAP
            Output.AddOrUpdateSection(new SectionValue(SectionType.WoType, type.Value));

            // On panels where sirens use zones, the zone at this output's number is also set up as
            // a siren input. That zone gets the output's name, and the zone reference is sent
            // counted from 1.
            if (Support.WirelessSirenWithZones)
            {
                var zoneNumber = (int)Output.WirelessDevice.Number;
                //SNAP
                Output.AddOrUpdateSection(new SectionValue(SectionType.WSerialNumberReference, 1, zoneNumber + 1));
                //MemoryMap
                var mode = _memoryMapService.GetParam<CpxInputMode>(device.Config, zoneNumber);
                mode.Mode = InputMode.Wireless;
                _memoryMapService.SetParam(device.Config, mode);
                //SNAP
                Output.AddOrUpdateSection(new SectionValue(SectionType.Mode, mode.Value));

                var zoneName = _memoryMapService.GetParam<CpxInputName>(device.Config, zoneNumber);
                zoneName.Value =
                    _name.Value;
                _memoryMapService.SetParam(device.Config, zoneName);
                // SNAP
                Output.AddOrUpdateSection(new SectionValue(SectionType.ZLabel, zoneName.Value));
                // Resync takes the output Id in the zone case. In the other case, the device
                // number is reset to the captured Id.
                Output.WirelessDevice.KeeloqCounter.Resync = Output.Id;
                Output.WirelessDevice.Number = (ushort)zoneNumber;
            }
            else
            {
                Output.WirelessDevice.Number = (ushort)initialId;
            }

            if (Support.EmergencyButtons)
            {
                // Emergency button flags are indexed across wired and wireless outputs. For
                // example, wireless id 2 with 8 wired outputs sets bit 10.
                int newid = Output.Id + _context.CurrentContext.Counts.WiredOutputs;
                var buttonFire = _memoryMapService.GetParam<CpxEmergencyButtonFire>(device.Config);
                buttonFire.SetButton(newid, _isEmergencyButtonFire.Checked);
                _memoryMapService.SetParam(device.Config, buttonFire);

                var buttonHelp = _memoryMapService.GetParam<CpxEmergencyButtonHelp>(device.Config);
                buttonHelp.SetButton(newid, _isEmergencyButtonHelp.Checked);
                _memoryMapService.SetParam(device.Config, buttonHelp);

                var buttonPanic = _memoryMapService.GetParam<CpxEmergencyButtonPanic>(device.Config);
                buttonPanic.SetButton(newid, _isEmergencyButtonPanic.Checked);
                _memoryMapService.SetParam(device.Config, buttonPanic);
            }


            // Builds the domain output so that it shares the same section list, then adds it to
            // the device's wireless outputs.
            var wirelessOutput = OutputFactory.GetWirelessOutput(Output);
            wirelessOutput.SnapLSections = Output.SnapLSections;
            cpxDevice.WirelessOutputs.Add(wirelessOutput);

        }

        private void UpdatePartitionContext(IDevice device, int outputId)
        {
            var options = _memoryMapService.GetParam<CpxWirelessOutputOptions>(device.Config, outputId);
            // Partitions with no key in the dictionary are written as not assigned, so every
            // partition below the device count gets an explicit value.
            for (short k = 0; k < device.Counts.Partitions; k++)
            {
                var partitionState = Output.Partitions.ContainsKey(k) && Output.Partitions[k];
                options.SetPartition(k, partitionState);
            }
            _memoryMapService.SetParam(device.Config, options);
            // SNAP
            Output.AddOrUpdateSection(new SectionValue(SectionType.WoPartitions, options.Value));

            if (Support.WirelessSirenWithZones)
            {
                var zoneNumber = (int)Output.WirelessDevice.Number;


                var options2 = _memoryMapService.GetParam<CpxInputOptions>(device.Config, zoneNumber);
                for (short partitionId = 0; partitionId < device.Counts.Partitions; partitionId++)
                {
                    var partitionState = Output.Partitions.ContainsKey(partitionId) && Output.Partitions[partitionId];
                    options2.SetPartition(partitionId, partitionState);
                }
                // The zone input is always enabled here, and both its option bytes and its
                // partition mask are added to the upload sections.
                options2.IsDisabled = false;
                _memoryMapService.SetParam(device.Config, options2);

                // SNAP
                Output.AddOrUpdateSection(new SectionValue(SectionType.ZOptions, options2.Value));

                Output.AddOrUpdateSection(new SectionValue(SectionType.ZPartitions, Output.Partitions.GetPartitionsMask()));
            }
        }

        #endregion
    }
}
