/*
 * Drives the settings screen for one wireless keypad bound to a WirelessKeypadObservable:
 * list-item models for name, zone slot, response type, lock and single partition each push their
 * edits into the observable through change actions. Initialize must run before the screen is used,
 * because every property and handler reads Input. ViewAppearing and partition-change handling
 * rebuild the zone and partition choices from the shared _context device. UpdateContext then
 * writes every setting into the panel memory map through _memoryMapService, records matching
 * packet sections on Input, and adds the finished wireless input to the target device.
 */
using VALNOTEC.Config.Two.Core.Models.ListModels;
using VALNOTEC.Config.Two.Core.Observable.Observables;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows.Input;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.MemoryMap;
using Application.Core.Utils;
using Application.Core.Utils.MemoryMap;
using VALNOTEC.Config.Two.Core.Utils.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Factories;
using Application.Core.Domain.Snap.Packets;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.Messages;
using Application.Core.Domain.Inputs;
using Application.Core.Interfaces;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.Models;
using Application.Core.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class WirelessKeypadViewModel 
        : DeviceWithPartitionsViewModel, 
        IOrderedViewModel<UInt32>, 
        IInitializableViewModel<WirelessKeypadObservable>, 
        ISmartRuleConnector<IInput>, 
        ISearchViewModel,
        IContextUpdater
    {
        /// <summary>
        /// Raised only when the zone slot changes, since OrderKey follows the zone number and the
        /// keypad's place in an ordered list may move.
        /// </summary>
        public event Action Reorder;

        private GroupListItemModel _generalOptionsGroup;
        public GroupListItemModel GeneralOptionsGroup
        {
            get { return _generalOptionsGroup; }
            set { SetProperty(ref _generalOptionsGroup, value); }
        }

        private WirelessKeypadObservable _input;
        public WirelessKeypadObservable Input
        {
            get { return _input; }
            set { SetProperty(ref _input, value); }
        }

        /// <summary>
        /// These properties dereference Input, so they need Initialize to have set it first.
        /// </summary>
        public override IDictionary<short, bool> Partitions
        {
            get
            {
                return Input.Partitions;
            }
        }

        public override IList<ListItemPartitionModel> PartitionsInfo
        {
            get { return Input.PartitionInfo; }
            set { Input.PartitionInfo = value; }
        }

        /// <summary>
        /// The setter ignores its value; the title always follows the observable's numbered display
        /// name.
        /// </summary>
        public override string Title
        {
            get { return Input.DisplayNameWithNumber; }
            set { }
        }

        public IInput Connector
        {
            get
            {
                return Input;
            }
        }

        /// <summary>
        /// Kept equal to the zero-based zone index, because UpdateZoneNumber writes the same value
        /// to Input.Id and WirelessDevice.Number.
        /// </summary>
        public uint OrderKey
        {
            get
            {
                return Input.WirelessDevice.Number;
            }
        }

        public ModelGroup Group { get; set; }

        private readonly TextListItemModel _name;
        private readonly ComboBoxListItemModel _zoneNumber;
        private readonly ComboBoxListItemModel _partition;
        private readonly ComboBoxListItemModel _responseType;
        private readonly CheckableListItemModel _isLocked;
        private readonly IMemoryMapService _memoryMapService;

        /// <summary>
        /// Adds the general options group and a serial-number detail line to the search results;
        /// the partitions group is searched only when the keypad uses multiple partitions, because
        /// only then is that group shown.
        /// </summary>
        public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            SearchAssistant.AddGroup(sender, GeneralOptionsGroup, searchedElementGroup, message.SearchText, Input.DisplayName, this);

            // partitions
            if (Input.SupportMultiPartitions)
                SearchAssistant.AddGroup(sender, _partitionsGroup, searchedElementGroup, message.SearchText, Input.DisplayName, this);

            // details
            SearchAssistant.AddSearchElement(sender, Resource.Details, Resource.SerialNumber + ": " + Input.WirelessDevice.SerialNumberReadable, searchedElementGroup,
                message.SearchText, Input.DisplayName, this);
        }

        /// <summary>
        /// Rebuilds the partition and zone choices on every appearance, since other devices may
        /// have taken or freed zone slots or partitions while the screen was hidden.
        /// </summary>
        public override void ViewAppearing()
        {
            if (Input.SupportMultiPartitions)
                RefreshPartitions_Multi();
            else
                RefreshPartitions_Single();

            UpdateZoneNumberList();
        }

        public void Initialize(WirelessKeypadObservable input)
        {
            // A null input leaves the view model unchanged.
            if (input == null) return;

            Input = input;

            Input.ResponseType = input.ResponseType;

            // A permanently interlocked keypad always shows Locked, whatever its stored
            // response type.
            if (input.IsInterlockingPermanent)
            {
                _responseType.SelectedItem = InputResponseType.Locked;
            }
            else
            {
                // Combo items are boxed InputResponseType values; if none matches the stored type,
                // the first entry is used so the combo never starts empty.
                object selectedItem =_responseType.ComboBoxItems
                    .SingleOrDefault(e => (InputResponseType)e == input.ResponseType);

                if (selectedItem == null)
                {
                    selectedItem = _responseType.ComboBoxItems.First();
                }

                _responseType.SelectedItem = selectedItem;
            }

            _name.Value = input.Name;
            _name.Hint = input.WirelessDevice.ToString();

            PartitionGroupIsVisible = Input.SupportMultiPartitions;

            // Multi-partition keypads use the partitions group instead of the single-partition
            // combo, so that combo is taken out of the general list.
            if (Input.SupportMultiPartitions)
            {
                GeneralOptionsGroup.Items.Remove(_partition);

                RefreshPartitions_Multi();
            }
            else
            {
                RefreshPartitions_Single();
            }
        }
        /// <summary>
        /// The list order sets the row order on screen; _partition is last so removing it for
        /// multi-partition keypads leaves the other rows in place.
        /// </summary>
        private void InitializeGroups()
        {
            GeneralOptionsGroup.Items = new List<ListItemModel>
            {
                _name,
                _zoneNumber,
                _responseType,
                _isLocked,
                _partition
            };

            InitializePartitions();
        }
        /// <summary>
        /// Maps the selected zone entry to a zero-based index, e.g. entry 3 (plain int or NamedLine
        /// with Index 3) gives zone 2.
        /// </summary>
        private void UpdateZoneNumber()
        {
            if (_zoneNumber.ComboBoxItems.Count == 0 || _zoneNumber.SelectedItemObservable == null) return;

            Int16 zoneIndex = (Int16)(_zoneNumber .SelectedItemObservable
            is Application.Core.Models.NamedLine namedLine ? 
                namedLine.Index - 1 : 
                (Int32)_zoneNumber.SelectedItemObservable - 1);

            // Nothing is written, and Reorder is not raised, when the user picks the slot the
            // keypad already holds.
            if (Input.Id != zoneIndex)
            {
                Input.Id = zoneIndex;
                Input.WirelessDevice.Number = (UInt32)zoneIndex;

                _name.Hint = Input.WirelessDevice.ToString();

                Reorder?.Invoke();
            }
        }
        /// <summary>
        /// Offers only zone slots not used by another wireless input, wireless output, wired input
        /// or smart-device input, shown one-based (slot i appears as i + 1).
        /// </summary>
        private void UpdateZoneNumberList()
        {
            Int32 numZones = _context.ObservableDevice.Counts.Zones;

            List<object> array = new List<object>(numZones);

            for (int i = 0; i < numZones; i++)
            {
                // Because && binds tighter than ||, the keypad's own slot is always offered even
                // though it counts as taken; e.g. with 4 zones, slot 1 wired and this keypad on
                // slot 2, the list is 1, 3, 4.
                if (_context.ObservableDevice.WirelessInputs.Any(el => el.Id == i) == false &&
                    _context.ObservableDevice.WirelessOutputs.Any(el => el.WirelessDevice.Number == (UInt32)i) == false &&
                    _context.ObservableDevice.WiredInputs.Any(el => el.Id == i) == false &&
                    _context.ObservableDevice.SmartDevices.OfType<ISmartDeviceInput>().Any(el => el.LineIn == i) == false
                    || Input.Id == i)
                {
                    if (_context.CurrentContext.Properties.Support.NamedLines)
                    {
                        array.Add((Application.Core.Models.NamedLine)(i + 1));
                    }
                    else
                    {
                        array.Add(i + 1);
                    }
                }
            }

            // The handler is detached while the items are replaced and reattached afterwards, so
            // swapping the list cannot run UpdateZoneNumber.
            _zoneNumber.ChangeStateAction -= UpdateZoneNumber;

            _zoneNumber.ComboBoxItems = array;

            _zoneNumber.ChangeStateAction += UpdateZoneNumber;

            // Selects the entry for the current slot; if the slot is outside the zone count,
            // FirstOrDefault gives null.
            _zoneNumber.SelectedItem = _zoneNumber.ComboBoxItems
                .FirstOrDefault(o => o is Application.Core.Models.NamedLine namedLine ? namedLine.Index == Input.Id + 1 : (Int32) o == Input.Id + 1);
        }
        /// <summary>
        /// Connects each general option row to the observable; _responseType uses += so handlers
        /// already attached are kept, while the other rows' actions are replaced.
        /// </summary>
        private void AddActions()
        {
            _name.ChangeStateAction = () =>
            {
                Input.Name = _name.Value;
            };
            // Input.ResponseType is written only for non-interlocking choices, so unchecking the
            // lock puts back the last normal response type.
            _isLocked.ChangeStateAction = () =>
            {
                if (_isLocked.Checked == false)
                {
                    _responseType.SelectedItem = Input.ResponseType;
                }
            };
            // Choosing Interlocking makes the interlock permanent: the lock checkbox appears
            // checked and the response-type and partition combos are hidden, until the lock is
            // unchecked.
            _responseType.ChangeStateAction += () =>
            {
                if ((_responseType.SelectedItemObservable is InputResponseType) == false) return;

                InputResponseType responseType = (InputResponseType)((Int32)_responseType.SelectedItem);

                if (responseType == InputResponseType.Locked)
                {
                    Input.IsInterlockingPermanent = true;
                    _isLocked.IsVisible = true;
                    _isLocked.Checked = true;
                    _responseType.IsVisible = false;
                    _partition.IsVisible = false;
                }
                else
                {
                    Input.ResponseType = responseType;
                    Input.IsInterlockingPermanent = false;
                    _responseType.IsVisible = true;
                    _isLocked.IsVisible = false;
                    _partition.IsVisible = true;
                }

                // IsLocked always mirrors the permanent-interlock flag after any response-type
                // change.
                Input.IsLocked = Input.IsInterlockingPermanent;
            };
            // Single-partition assignment: every partition flag is cleared first so at most one
            // stays true, then the chosen partition is set.
            _partition.ChangeStateAction = () =>
            {
                UpdatePartitionDisplay_Single();

                foreach (Int16 partitionId in Input.Partitions.Keys.ToArray())
                {
                    Input.Partitions[partitionId] = false;
                }

                if (_partition.SelectedItemObservable is ICpxPartition selectedPartition)
                {
                    Input.Partitions[selectedPartition.Id] = true;
                    // The resync value carries the chosen partition id.
                    Input.WirelessDevice.KeeloqCounter.Resync = (UInt16)selectedPartition.Id;
                }
                else
                {
                    // Reached when the selection is not a partition, such as the leading None
                    // entry.
                    Input.WirelessDevice.KeeloqCounter.Resync = 255;
                }
            };
        }
        /// <summary>
        /// Multi-partition keypads stay bound to every partition after the base refresh;
        /// single-partition keypads rebuild their combo. Both then rewrite the partition bits for
        /// the current zone.
        /// </summary>
        private void PartitionsChanged(PartitionsChangedMessage message)
        {
            if (Input.SupportMultiPartitions)
            {
                base.PartitionsChanged(message);

                BindKeypadToAllPartitions();
            }
            else
            {
                RefreshPartitions_Single();
            }

            UpdatePartitionContext(_context.CurrentContext, Input.Id);
        }
        private void RefreshPartitions_Multi()
        {
            RefreshPartitions();

            BindKeypadToAllPartitions();
        }
        /// <summary>
        /// The keypad cannot be limited to some partitions in multi mode: each checkable row shows
        /// checked, read-only and inactive.
        /// </summary>
        private void BindKeypadToAllPartitions()
        {
            foreach (ListItemModel row in PartitionsGroup.Items)
            {
                if (row is CheckableListItemModel row1)
                {
                    row1.IsReadOnly = true;
                    row1.Checked = true;
                    row1.IsInactive = true;
                }
            }
        }
        /// <summary>
        /// Rebuilds the single-partition combo as None plus the device partitions sorted by id,
        /// keeping the earlier choice when it still exists.
        /// </summary>
        private void RefreshPartitions_Single()
        {
            Boolean hasAssigned = Input.Partitions.Count(e => e.Value) > 0;
            // Expects at most one partition marked true, since SingleOrDefault throws when more
            // than one matches.
            Int16 savedPartition = Input.Partitions.SingleOrDefault(e => e.Value).Key;
            // Every partition on the device gets a false entry, so partitions that were removed
            // drop out of the dictionary.
            Input.Partitions = _context.ObservableDevice.Partitions.Select(pt => new { key = pt.Id, val = false }).ToDictionary(k => k.key, k => k.val);

            List<Object> newPartitionList = _context.ObservableDevice.Partitions.OrderBy(e => e.Id).Select(e => (Object)e).ToList();
            newPartitionList.Insert(0, Resource.None);

            _partition.ComboBoxItems = newPartitionList;

            // If the saved partition no longer exists, SingleOrDefault yields null and nothing is
            // selected.
            _partition.SelectedItem = hasAssigned ? _context.ObservableDevice.Partitions.SingleOrDefault(e => e.Id == savedPartition) : _partition.ComboBoxItems.First();

            UpdatePartitionDisplay_Single();
        }
        /// <summary>
        /// Builds the partition strip with one flag per id from 0 to the highest id; e.g. ids 0 to
        /// 3 with partition 2 selected give false, false, true, false, and None gives all false.
        /// </summary>
        void UpdatePartitionDisplay_Single()
        {
            var lastParition = _context.ObservableDevice.Partitions.OrderByDescending(e => e.Id).FirstOrDefault();
            if (lastParition == null)
            {
                Input.PartitionInfo = new List<ListItemPartitionModel>();
                return;
            }

            var chunkCount = lastParition.Id;

            var selectedPartition = _partition.SelectedItemObservable as ICpxPartition;
            var selectedPartitionId = selectedPartition?.Id ?? -1;

            var visualArray = new List<Boolean>();
            for (Int16 i = 0; i <= chunkCount; i++)
            {
                // visualArray je pole partisbn (true = obsadena, false = nie)
                visualArray.Add(i == selectedPartitionId);
            }

            Input.PartitionInfo = PartitionHelper.CreatePartitionInfo(visualArray);
        }
        /// <summary>
        /// Removal is left to the message subscriber; the callback it receives closes this screen
        /// once removal is done.
        /// </summary>
        public void Remove()
        {
            _messenger.Publish(new RemoveDeviceMessage(this, this, async () =>
            {
                await CloseCommand();
            }));
        }
        /// <summary>
        /// Writes one bit per partition index below the device partition count into the zone's
        /// input options; an index missing from Input.Partitions is written as unassigned.
        /// </summary>
        private void UpdatePartitionContext(IDevice device, Int32 id)
        {
            var inputOption = _memoryMapService.GetParam<CpxInputOptions>(device.Config, id);

            for (Int16 i = 0; i < device.Counts.Partitions; i++)
            {
                Boolean hasPartition = Input.Partitions.ContainsKey(i) && Input.Partitions[i];
                inputOption.SetPartition(i, hasPartition);
            }

            _memoryMapService.SetParam(device.Config, inputOption);

            // Records both the updated options value and a mask built from the partition flags, so
            // packets carry the same assignment as the memory map.
            Input.AddOrUpdateSection(new SectionValue(SectionType.InputOptions, inputOption.Value));
            Input.AddOrUpdateSection(new SectionValue(SectionType.WZonePartitionsBit, Functions.GetPartitionsMask(Input.Partitions)));
        }
        /// <summary>
        /// Applies only to ICpxDevice targets, and rebuilds the packet sections from scratch so
        /// nothing stale from an earlier call remains.
        /// </summary>
        public void UpdateContext(IDevice device, Boolean validates = true)
        {
            if (!(device is ICpxDevice cpx)) return;

            var id = Input.Id;

            Input.SnapLSections.Clear();

            // Zone
            Input.AddOrUpdateSection(new SectionValue(SectionType.WZoneSN, Functions.WirelessDeviceSerialNumberToString(Input.WirelessDevice.SerialNumber, true)));
            // Input.Id is zero-based while the zone number in this section is one-based.
            Input.AddOrUpdateSection(new SectionValue(SectionType.WZoneType, 1, Input.Id + 1));
            Input.AddOrUpdateSection(new SectionValue(SectionType.WZoneSignalType, Input.SignalAlarmWithLED ? 1 : 0));

            // The interlock and sync sections are added only when they apply: permanent interlock,
            // or a non-zero sync counter.
            if (Input.IsInterlockingPermanent)
            {
                Input.AddOrUpdateSection(new SectionValue(SectionType.WZoneInterlock));
            }
            if (Input.WirelessDevice.KeeloqCounter.Sync != 0)
            {
                Input.AddOrUpdateSection(new SectionValue(SectionType.WZoneSync, Input.WirelessDevice.KeeloqCounter.Sync));
            }

            // The zone is enabled before UpdatePartitionContext reads the same options parameter
            // back from the config, so its partition write keeps the enabled state.
            var options = _memoryMapService.GetParam<CpxInputOptions>(device.Config, id);
            options.IsDisabled = false;
            _memoryMapService.SetParam(device.Config, options);
            Input.AddOrUpdateSection(new SectionValue(SectionType.InputOptions, options.Value));

            UpdatePartitionContext(device, id);

            var inputMode = _memoryMapService.GetParam<CpxInputMode>(device.Config, id);
            inputMode.Mode = InputMode.Wireless;
            // The interlock bit comes from the combo selection rather than from Input.
            inputMode.IsInterlockingPermanent = (InputResponseType) _responseType.SelectedItemObservable == InputResponseType.Locked;
            _memoryMapService.SetParam(device.Config, inputMode);
            Input.AddOrUpdateSection(new SectionValue(SectionType.InputMode, inputMode.Value));

            var responseTypeParam = _memoryMapService.GetParam<CpxInputResponseType>(device.Config, id);
            responseTypeParam.Value = (Byte)Input.ResponseType;
            _memoryMapService.SetParam(device.Config, responseTypeParam);
            Input.AddOrUpdateSection(new SectionValue(SectionType.InputResponseType, responseTypeParam.Value));

            var name = _memoryMapService.GetParam<CpxInputName>(device.Config, id);
            name.Value = _name.Value;
            _memoryMapService.SetParam(device.Config, name);
            Input.AddOrUpdateSection(new SectionValue(SectionType.InputName, name.Value));

            // The new input gets the same section list object as Input, then is added to the
            // device's wireless inputs.
            var input = InputFactory.GetWirelessInput(Input);
            input.SnapLSections = Input.SnapLSections;
            cpx.WirelessInputs.Add(input);
        }
    }
}
