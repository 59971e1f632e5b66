using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using VALNOTEC.Config.Two.Core.Constants;
using VALNOTEC.Config.Two.Core.Managers;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using Application.Core.Utils;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.Services;
using Application.Core.Domain.Jallanor.Tcls.Transmitter.Subsystems.Partitions.States;
using Application.Core.Factories;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross;
using Application.Core.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Edits one transmitter partition: exit and entry delays, the arming input, and its wired
    /// inputs. UpdateContext writes these into the device configuration.
    /// </summary>
    public class PartitionTransmitterViewModel : BaseViewModel, IContextUpdater, IHasConnectedDevicesViewModel
    {
        private GroupListItemModel _generalOptionsGroup = new GroupListItemModel
        {
            Text = Resource.Details,
        };
        private readonly ComboBoxListItemModel _armingInput = new ComboBoxListItemModel
        {
            Text = Resource.ArmingInput,
        };

        /// <summary>
        /// Delay choices. The custom entry allows 0 to 3600 seconds.
        /// </summary>
        private readonly ComboBoxTimeItemModel _timeForExit = new ComboBoxTimeItemModel
        {
            Text = Resource.ArmingDelayTimeForExit,
            ComboBoxItems = new List<object>
            {
                TimeElement.TimeNone,
                TimeElement.Time10Ss,
                TimeElement.Time30Ss,
                TimeElement.Time1M,
                TimeElement.Time1M30Ss,
                TimeElement.Time2M,
                TimeElement.Time2M30Ss,
                TimeElement.Time3M,
                TimeElement.Time3M30Ss,
                TimeElement.Time4M,
                TimeElement.Time4M30Ss,
                TimeElement.Time5M,
                TimeElement.Time5M30S,
                TimeElement.Time15M,
                TimeElement.Time30M,
                TimeElement.Time45M,
                TimeElement.Time60M,
                TimeElement.TimeCustom,
            },
            CustomValueSelector = new NumericListItemModel
            {
                Text = Resource.ArmingDelayTimeForExit,
                Min = 0,
                Max = 3600,
                Sufix = Resource.UnitSecondSufix,
            },
            CustomValueType = Application.Core.Models.TimeValue.TimeType.Second,
        };

        private readonly ComboBoxTimeItemModel _timeForEntry = new ComboBoxTimeItemModel
        {
            Text = Resource.ArmingDelayTimeForEntry,
            ComboBoxItems = new List<object>
            {
                TimeElement.TimeNone,
                TimeElement.Time10Ss,
                TimeElement.Time30Ss,
                TimeElement.Time1M,
                TimeElement.Time1M30Ss,
                TimeElement.Time2M,
                TimeElement.Time2M30Ss,
                TimeElement.Time3M,
                TimeElement.Time3M30Ss,
                TimeElement.Time4M,
                TimeElement.Time4M30Ss,
                TimeElement.Time5M,
                TimeElement.Time5M30S,
                TimeElement.Time15M,
                TimeElement.Time30M,
                TimeElement.Time45M,
                TimeElement.Time60M,
                TimeElement.TimeCustom,
            },
            CustomValueSelector = new NumericListItemModel
            {
                Text = Resource.ArmingDelayTimeForEntry,
                Min = 0,
                Max = 3600,
                Sufix = Resource.UnitSecondSufix,
            },
            CustomValueType = Application.Core.Models.TimeValue.TimeType.Second,
        };
        
        public GroupListItemModel GeneralOptionsGroup
        {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value);
        }

        private PartitionTransmitterObservable _partition;
        public PartitionTransmitterObservable Partition
        {
            get => _partition;
            set => SetProperty(ref _partition, value);
        }

        private ObservableCollection<IInput> _connectedWiredInputs;
        public ObservableCollection<IInput> ConnectedWiredInputs
        {
            get => _connectedWiredInputs;
            set => SetProperty(ref _connectedWiredInputs, value);
        }

        private DeviceSupportedProperties _support;
        public DeviceSupportedProperties Support
        {
            get => _support;
            set => SetProperty(ref _support, value);
        }

        private bool _hasArmingInput;
        public bool HasArmingInput
        {
            get => _hasArmingInput;
            set => SetProperty(ref _hasArmingInput, value);
        }

        /// <summary>
        /// Empty until a partition is set.
        /// </summary>
        public override string Title => Partition?.DisplayNameFull ?? string.Empty;

        private readonly IDataContext _context;
        private readonly IMemoryMapService _memoryMapService;

        public PartitionTransmitterViewModel(IDataContext context,IMemoryMapService memoryMapService)
        {
            _context = context;
            _memoryMapService = memoryMapService;

            InitializeGroups();
            AddActions();
            
            // Placeholders until Initialize, so bindings and Title never see null.
            Partition = new PartitionTransmitterObservable();
            ConnectedWiredInputs = new ObservableCollection<IInput>();
            ConnectedWiredInputs.CollectionChanged += ConnectedWiredInputs_CollectionChanged;
        }

        private void ConnectedWiredInputs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Forwards item changes as a property change, so views bound to the collection
            // refresh.
            RaisePropertyChanged(() => ConnectedWiredInputs);
        }

        public override void ViewAppearing()
        {
            // Rebuilt on each appearance, so assignments changed elsewhere since Initialize are
            // shown.
            UpdateArmingInputsList();
            UpdateConnectedWiredInputsDisplay();
        }

        private void UpdateConnectedWiredInputsDisplay()
        {
            ConnectedWiredInputs.Clear();

            // An input with no entry for this partition counts as unassigned.
            var connectedWiredInputs = _context.ObservableDevice.WiredInputs
                .Where(wi => wi.Partitions.ContainsKey(Partition.Id))
                .Where(wi => wi.Partitions[Partition.Id])
                .OrderBy(wi => wi.Id)
                .Cast<IInput>();
            ConnectedWiredInputs = new ObservableCollection<IInput>(connectedWiredInputs);
            
            // The collection is a new instance, so the handler must be attached again.
            ConnectedWiredInputs.CollectionChanged += ConnectedWiredInputs_CollectionChanged;
        }

        public async void AddWiredInputsCommand()
        {
            var device = _context.ObservableDevice;
            var addDeviceToPartitionViewModel = Mvx.IoCProvider.IoCConstruct<AddDeviceToPartitionViewModel>();
            addDeviceToPartitionViewModel.CallerPartition = Partition;
            // Inputs already in this partition stay selectable, so the dialog can show them.
            // Inputs used as any partition's arming input, or assigned to another partition, are
            // excluded.
            var unconnectedWiredInputs = device.WiredInputs.Where(
                    w => device.Partitions.All(p => p is PartitionTransmitterObservable pt && (pt.ArmingInput == null || !pt.ArmingInput.Equals(w))) &&
                         w.Partitions.All(e => e.Key == Partition.Id || !e.Value))
                .OrderBy(wi => wi.Id);
            if (!unconnectedWiredInputs.Any())
            {
                _messenger.Publish(new SnackBarMessage(this,
                    SnackBarMessageFactory.AlertMessage(Resource.NoDevicesToAdd)));
                return;
            }

            // A null result means the dialog was cancelled, and nothing changes.
            if (await _navigationService.Navigate<IEnumerable<object>, IEnumerable<object>>(addDeviceToPartitionViewModel, unconnectedWiredInputs) is not { } wiredInputWrappers)
            {
                return;
            }
            
            // The dialog result replaces the whole set. Current inputs are cleared first, so any
            // input left out of the result is removed from the partition.
            foreach (var wiredInput in _connectedWiredInputs)
            {
                wiredInput.Partitions[Partition.Id] = false;
            }
            foreach (var wiredInputWrapper in wiredInputWrappers)
            {
                if (wiredInputWrapper is IInput input)
                {
                    input.Partitions[Partition.Id] = true;
                    if (input is IPartitionDisplayer partitionDisplayer)
                    {
                        // Keeps each input's partition summary in line with its new assignment.
                        partitionDisplayer.PartitionInfo = PartitionHelper.CreatePartitionInfo(input.Partitions);
                    }
                }
            }
            UpdateConnectedWiredInputsDisplay();
            ConnectedDevicesGroupsChanged();

        }

        public async void RemoveWiredInputsCommand(object elements)
        {
            // Every element must be a WiredInputTransmitterObservable, or Cast throws.
            var wiredInputs = ((IEnumerable)elements).Cast<WiredInputTransmitterObservable>().ToArray();
            if (wiredInputs.Length == 0)
            {
                return;
            }
            var removeItemsDialogViewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
            // Nothing is removed unless the user confirms. The dialog is given the number of
            // inputs.
            if (!await _navigationService.Navigate<int, bool>(removeItemsDialogViewModel, wiredInputs.Length)){
                return;
            }
            RemoveWiredInputs(wiredInputs);
        }
        
        /// <inheritdoc />
        public void RemoveWiredInputs(ICollection<WiredInputTransmitterObservable> wiredInputs)
        {
            foreach (var wiredInput in wiredInputs)
            {
                // The argument's type selects the single-input overload, not the confirming one.
                RemoveWiredInputsCommand(wiredInput);
            }
            // One message is published after all the removals.
            ConnectedDevicesGroupsChanged();
        }

        public void RemoveWiredInputsCommand(WiredInputTransmitterObservable wiredInput)
        {
            var id = Partition.Id;
            wiredInput.Partitions[id] = false;
            ConnectedWiredInputs.Remove(wiredInput);
        }
        
        private void InitializeGroups()
        {
            GeneralOptionsGroup.Items = new List<ListItemModel>
            {
                _timeForExit,
                _timeForEntry,
                _armingInput,
            };
        }

        private void AddActions()
        {
            _armingInput.ChangeStateAction = () =>
            {
                // UpdateArmingInputsList replaces the items and the selection. Without this guard,
                // those changes would overwrite Partition.ArmingInput, for example with null.
                if (_isUpdatingArmingInputList)
                {
                    return;
                }
                if (_armingInput.SelectedItem is IInput wiredInput)
                {
                    Partition.ArmingInput = wiredInput;
                    HasArmingInput = true;
                }
                else
                {
                    Partition.ArmingInput = null;
                    HasArmingInput = false;
                }
            };
        }
        
        public void Initialize(PartitionTransmitterObservable partition)
        {
            Support = _context.CurrentContext.Properties.Support;
            Partition = partition;
            var timeForExitSeconds = partition.TimeForExit;
            _timeForExit.LoadValueFrom(timeForExitSeconds, log: false);
            var timeForEntrySeconds = partition.TimeForEntry;
            _timeForEntry.LoadValueFrom(timeForEntrySeconds, log: false);
            UpdateArmingInputsList();
            UpdateConnectedWiredInputsDisplay();
            // Set here because the change action is suppressed while the list is rebuilt.
            HasArmingInput = Partition.ArmingInput != null;
        }

        private bool _isUpdatingArmingInputList = false;
        
        private void UpdateArmingInputsList()
        {
            _isUpdatingArmingInputList = true;
            // Read before the items are replaced, because rebuilding the list can change the
            // selection.
            var savedSelectedArmingInput = Partition.ArmingInput;
            if (savedSelectedArmingInput == null)
            {
                // A partition without an arming input has every wired input unassigned from it.
                SetOnUnusedArmingInput();
                UpdateConnectedWiredInputsDisplay();
            }
            
            var device = _context.ObservableDevice;
            // An input qualifies as an arming input only if it is not another partition's arming
            // input, is assigned to no partition, and does not have the Instant response type. If
            // any partition is not a PartitionTransmitterObservable, no input qualifies.
            var unconnected = device.WiredInputs.Where(
                w => device.Partitions.All(p => p is PartitionTransmitterObservable pt
                         && (pt.ArmingInput == null || !pt.ArmingInput.Equals(w) || pt.Equals(Partition))
                         && w.Partitions.All(e => !e.Value)
                         && (!(w is ITransmitterWiredInput twi) || twi.ResponseType != InputResponseType.Instant)));
                
            // "None" always comes first, so the fallback selection below means no arming input.
            _armingInput.ComboBoxItems = new List<object>{ Resource.None }.Concat(unconnected.OrderBy(wi=>wi.Id)).ToList();
            _armingInput.SelectedItem = savedSelectedArmingInput ?? _armingInput.ComboBoxItems.First();
            _isUpdatingArmingInputList = false;
        }
        
        private void SetOnUnusedArmingInput()
        {
            foreach (var wiredInput in _context.ObservableDevice.WiredInputs)
            {
                wiredInput.Partitions[Partition.Id] = false;
            }
        }
        
        public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            SearchAssistant.AddGroup(sender, _generalOptionsGroup, searchedElementGroup, message.SearchText, Partition.DisplayNameFull, this);
        }

        public void UpdateContext(IDevice device, bool validates = true)
        {
            // Devices that are not transmitters are left unchanged.
            if (device is not ITransmitterDevice transmitterDevice)
            {
                return;
            }
            //time for Entry and Exit
            var id = _partition.Id;
            // The selector must hold a value here, or Value throws.
            var timeForExit = _timeForExit.SelectedValueInCustomValueType.Value;
            var exitTimeParam = _memoryMapService.GetDtaParam<TransmitterPartitionArmingDelayExit>(device.Config);
            // Seconds are converted by SecondsToTenMiliseconds before being stored as uint in this
            // partition's slot.
            exitTimeParam.Values[id] = (uint)timeForExit.SecondsToTenMiliseconds();
            _memoryMapService.SetDtaParam(device.Config, exitTimeParam);
            
            var timeForEntry = _timeForEntry.SelectedValueInCustomValueType.Value;
            var entryTimeParam = _memoryMapService.GetDtaParam<TransmitterPartitionArmingDelayEntry>(device.Config);
            entryTimeParam.Values[id] = (uint)timeForEntry.SecondsToTenMiliseconds();
            _memoryMapService.SetDtaParam(device.Config, entryTimeParam);
            
            //input
            var systemParam = _memoryMapService.GetDtaParam<TransmitterPartitionsLogicParam>(device.Config);
            int inputId;
            if (_armingInput.SelectedItem is not IInput wiredInput)
            {
                // -1 is written when the selection is the leading "None" string rather than an
                // input.
                inputId = PartitionFactory.NoArmingInput;
            }
            else
            {
                var inputNumber = wiredInput.Id+1;
                // The device numbers inputs from 1, so Id 3 is stored as 4. When the tamper input
                // is supported, the last wired input is stored as 0 instead. With 8 wired inputs,
                // Id 7 gives 8, which becomes 0.
                inputId = Support.TamperInput && inputNumber == device.Counts.WiredInputs ? 0 : inputNumber;
            }
            systemParam.Partitions[id].ArmingInputNumber = inputId;
            _memoryMapService.SetDtaParam(device.Config, systemParam);
            
            //connected
            var partitionInputs = _memoryMapService.GetDtaParam<TransmitterPartitionInputs>(device.Config);
            // Every wired input is written, including unassigned ones, so removals also reach the
            // configuration memory. Input numbers are Id + 1.
            foreach (var input in _context.ObservableDevice.WiredInputs)
            {
                var assigned = input.Partitions.ContainsKey(Partition.Id) && input.Partitions[Partition.Id];
                partitionInputs.SetInputAssignedToPartitiont(Partition.Id, input.Id + 1, assigned);
            }
            _memoryMapService.SetDtaParam(device.Config, partitionInputs);
            
            // Built with the same arming input number that was written to memory above.
            var transmitterPartition = Application.Core.Factories.PartitionFactory.GetTransmitterPartition(_partition, inputId);

            // Each call appends one partition to the device.
            transmitterDevice.Partitions.Add(transmitterPartition);
        }

        public void ConnectedDevicesGroupsChanged()
        {
            _messenger.Publish(new PartitionsChangedMessage(this));
        }

        public void NavigateConnectedDeviceCommand(object wiredInput)
        {        
            // A null selection is ignored.
            if (wiredInput == null)
            {
                return;
            }
            _messenger.Publish(new LeftMenuSelectMessage(this, MenuItemType.InputsOutputs, wiredInput));
        }
    }
}
