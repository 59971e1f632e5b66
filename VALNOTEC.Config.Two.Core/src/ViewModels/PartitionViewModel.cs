/*
 * Builds the editing screen for one alarm-panel partition and writes the edits back into the
 * panel's memory map. Each control is bound to the partition through a change action, and the
 * partition number list is rebuilt every time the view appears. The list of connected devices is
 * built from the per-partition flags on every wired and wireless input and output. Adding or
 * removing devices changes those flags directly and publishes a partitions-changed message.
 * UpdateContext copies the control values into the memory-map parameters for the partition's Id
 * and then adds a partition built from it to the device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using MvvmCross;
using MvvmCross.ViewModels;
using Application.Core.Jallanor;
using Application.Core.Domain.InfosAndProperties;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.Resources;
using Application.Core.Utils;
using Application.Core.Services;
using Application.Core.DataContext;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices.Keypads;
using VALNOTEC.Config.Two.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Works on the partition passed to Initialize. Initialize must run before UpdateContext or the
    /// device list, because Support is null until then and the wireless-output branches read it.
    /// </summary>
    public class PartitionViewModel : BaseViewModel, IContextUpdater, IHasConnectedDevicesViewModel, ISmartRuleConnector<IPartition>
    {
        private GroupListItemModel _generalOptionsGroup = new GroupListItemModel { Text = Resource.Details };
        public GroupListItemModel GeneralOptionsGroup
        {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value);
        }

        private GroupListItemModel _soundSignallingGroup = new GroupListItemModel { Text = Resource.SignalWithSound };
        public GroupListItemModel SoundSignallingGroup
        {
            get => _soundSignallingGroup;
            set => SetProperty(ref _soundSignallingGroup, value);
        }

        private CpxPartitionObservable _partition;
        public CpxPartitionObservable Partition
        {
            get => _partition;
            set => SetProperty(ref _partition, value);
        }

        /// <summary>
        /// Every collection assigned here gets a CollectionChanged handler, so any add, remove or
        /// clear raises a change for the whole property.
        /// </summary>
        private ObservableCollection<object> _connectedDevicesViewModels;
        public ObservableCollection<object> ConnectedDevicesViewModels
        {
            get => _connectedDevicesViewModels;
            set => SetProperty(ref _connectedDevicesViewModels, value);
        }

        public IPartition Connector => Partition;

        /// <summary>
        /// Partition is given a placeholder in the constructor, so Title can be read before
        /// Initialize supplies the real partition.
        /// </summary>
        public override string Title => Partition.DisplayNameFull;

        private DeviceSupportedProperties _support;
        public DeviceSupportedProperties Support
        {
            get => _support;
            set => SetProperty(ref _support, value);
        }
        #region Controls
        private readonly TextListItemModel _name = new TextListItemModel(15)
        {
            Text = Resource.Name,
        };
        private readonly ComboBoxListItemModel _partitionNumber = new ComboBoxListItemModel()
        {
            Text = Resource.PartitionNumber,
        };
        private readonly CheckableListItemModel _default = new CheckableListItemModel()
        {
            Text = Resource.ForNewDevicesAndUsers
        };
        private readonly CheckableListItemModel _soundSignallingOfTimeForEntry = new CheckableListItemModel()
        {
            Text = Resource.TimeToDisarm,
        };
        private readonly CheckableListItemModel _soundSignallingOfTimeForExit = new CheckableListItemModel()
        {
            Text = Resource.ArmingDelayTimeForExitCount,
        };
        /// <summary>
        /// Preset times are in seconds. Picking Custom opens a numeric selector from 0 to 1000
        /// seconds. The chosen value is cast to short when it is stored on the partition.
        /// </summary>
        private readonly ComboBoxTimeItemModel _timeForExit = new ComboBoxTimeItemModel // Second
        {
            Text = Resource.ArmingDelayTimeForExit,
            ComboBoxItems = new List<object>
            {
                TimeElement.Sec5,
                TimeElement.Sec15,
                TimeElement.Sec30,
                TimeElement.Sec45,
                TimeElement.Sec60,
                TimeElement.Sec90,
                TimeElement.Sec120,
                TimeElement.Sec180,
                TimeElement.Sec240,
                TimeElement.Sec330,
                TimeElement.Sec420,
                TimeElement.Sec540,
                TimeElement.Sec600,
                TimeElement.Custom
            },
            CustomValueSelector = new NumericListItemModel
            {
                Text = Resource.ArmingDelayTimeForExit,
                Min = 0,
                Max = 1000,
                Sufix = Resource.UnitSecondSufix
            },
            CustomValueType = TimeValue.TimeType.Second
        };
        /// <summary>
        /// Unlike the exit delay, this list has no Custom entry, so only the listed presets can be
        /// picked.
        /// </summary>
        private readonly ComboBoxTimeItemModel _alarmTime = new ComboBoxTimeItemModel
        {
            Text = Resource.AlarmDuration,
            ComboBoxItems = new List<object>
            {
                TimeElement.Sec5,
                TimeElement.Sec10,
                TimeElement.Sec15,
                TimeElement.Sec20,
                TimeElement.Sec30,
                TimeElement.Sec60,
                TimeElement.Sec90,
                TimeElement.Sec180,
                TimeElement.Sec240,
                TimeElement.Sec420,
                TimeElement.Sec540,
                TimeElement.Sec600
            },
            CustomValueType = TimeValue.TimeType.Second
        };

        private readonly CheckableListItemModel _isAutoArming = new CheckableListItemModel()
        {
            Text = Resource.AutoArming,
        };
        /// <summary>
        /// Shown by default only as a child of _isAutoArming. It has no change action, so its time
        /// reaches the device only when UpdateContext reads it.
        /// </summary>
        private readonly TimeListItemModel _autoArming = new TimeListItemModel
        {
            Text = Resource.AutoArmingTime,
            IsVisible = false,
            WithSeconds = false
        };

        private readonly CheckableListItemModel _isAutoDisarming = new CheckableListItemModel()
        {
            Text = Resource.AutoDisarming,
        };
        private readonly TimeListItemModel _autoDisarming = new TimeListItemModel
        {
            Text = Resource.AutoDisarmingTime,
            IsVisible = false,
            WithSeconds = false
        };
        #endregion

        #region Initialize
        readonly IMemoryMapService _memoryMapService;
        readonly IDataContext _context;
        /// <summary>
        /// These four fields are filled only by UpdateConnectedDevicesDisplay, so AddDeviceCommand
        /// depends on ViewAppearing having run first.
        /// </summary>
        private IEnumerable<IInput> _inputDevices;
        private IEnumerable<IOutput> _outputDevices;
        private IEnumerable<IInput> _connectedInputs;
        private IEnumerable<IOutput> _connectedOutputs;
        /// <summary>
        /// Groups are built before the change actions are attached. The placeholder partition is
        /// then replaced by Initialize.
        /// </summary>
        public PartitionViewModel(IMemoryMapService memoryMapService, IDataContext context)
        {
            _memoryMapService = memoryMapService;
            _context = context;
            InitializeGroups();
            AddActions();
            Partition = new CpxPartitionObservable();
            ConnectedDevicesViewModels = new ObservableCollection<object>();
            ConnectedDevicesViewModels.CollectionChanged += ConnectedDevicesViewModels_CollectionChanged;

        }

        /// <summary>
        /// Raises a change for the whole collection property, so bindings that watch the property
        /// and not the collection still refresh when items come or go.
        /// </summary>
        private void ConnectedDevicesViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => ConnectedDevicesViewModels);
        }

        /// <summary>
        /// Adds only the general options group to the search results, labelled with the partition's
        /// full display name.
        /// </summary>
        public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            SearchAssistant.AddGroup(sender, _generalOptionsGroup, searchedElementGroup, message.SearchText, Partition.DisplayNameFull, this);
        }

        /// <summary>
        /// Refreshes both lists each time the screen is shown, because other screens may have
        /// changed partition numbers or device assignments.
        /// </summary>
        public override void ViewAppearing()
        {
            UpdatePartitionNumberList();
            UpdateConnectedDevicesDisplay();
        }

        /// <summary>
        /// Builds the displayed list in order: inputs and zone-numbered wireless sirens sorted by
        /// their key, followed by all other outputs sorted by their number.
        /// </summary>
        private void UpdateConnectedDevicesDisplay()
        {
            // Clearing the old collection raises its change event before the collection is
            // replaced further down.
            ConnectedDevicesViewModels.Clear();
            var observableDevice = _context.ObservableDevice;
            _inputDevices = observableDevice.WiredInputs.Concat(observableDevice.WirelessInputs);
            _outputDevices = observableDevice.WiredOutputs.Concat(observableDevice.WirelessOutputs);
            // A device counts as connected only if its Partitions map has this partition's Id and
            // the value is true. These queries are deferred, so they are evaluated again on every
            // enumeration, using the flags and Partition.Id as they are at that moment.
            _connectedInputs = _inputDevices.Where(wi => wi.Partitions.ContainsKey(Partition.Id)).Where(wi => wi.Partitions[Partition.Id]);
            _connectedOutputs = _outputDevices.Where(wi => wi.Partitions.ContainsKey(Partition.Id)).Where(wi => wi.Partitions[Partition.Id]);

            var wirelessDevices = new SortedList<int, object>();
            var remainingOutputs = new SortedList<int, object>();
            // Inputs are keyed by Id. Keys in a SortedList must be unique, because Add throws
            // ArgumentException on a duplicate.
            foreach (var input in _connectedInputs)
            {
                wirelessDevices.Add(input.Id, input);
            }
            foreach (var output in _connectedOutputs)
            {
                try
                {
                    // When wireless sirens use zones, a siren is keyed by its wireless device
                    // number so that it sorts among the inputs. Otherwise it is keyed by its
                    // output number, which the CPX device converts from the output Id.
                    if (output is ICpxWirelessOutput wirelessOutput)
                    {
                        if (_support.WirelessSirenWithZones)
                        {
                            wirelessDevices.Add((int)wirelessOutput.WirelessDevice.Number, output);
                        }
                        else
                        {
                            if (_context.CurrentContext is ICpxDevice cpxDevice)
                            {
                                remainingOutputs.Add(cpxDevice.WirelessOutputIdToNumber(wirelessOutput.Id), output);
                            }
                        }
                    }
                    else
                    {
                        remainingOutputs.Add(output.Id, output);
                    }
                }
                catch(Exception ex)
                {
                    _logger.Error(ex, $"Cannot add output: {output}");
                }
            }

            var allDevices = wirelessDevices.Values.Concat(remainingOutputs.Values);
            // A new collection replaces the old one. It gets its own change handler because the
            // handler on the old instance does not carry over.
            ConnectedDevicesViewModels = new ObservableCollection<object>(allDevices);
            ConnectedDevicesViewModels.CollectionChanged += ConnectedDevicesViewModels_CollectionChanged;
            UpdateConnectedDevicesGroups();
        }

        /// <summary>
        /// Every item must implement IGroupedModel. Each item gets a new ModelGroup that keeps its
        /// id and title and also receives the distinct group ids currently present in the list.
        /// </summary>
        void UpdateConnectedDevicesGroups()
        {
            var usedGroupIds = ConnectedDevicesViewModels.Cast<IGroupedModel>().Select(d => d.Group.GroupId).Distinct();
            for (int idx = 0; idx < ConnectedDevicesViewModels.Count; idx++)
            {
                var item = ConnectedDevicesViewModels[idx] as IGroupedModel;
                item.Group = new ModelGroup(item.Group.GroupId, item.Group.GroupTitle, usedGroupIds);
            }
        }

        /// <summary>
        /// Offers every input and output, not only the unconnected ones, in the same key order as
        /// the displayed list. The dialog's result is then treated as the complete new membership
        /// of this partition.
        /// </summary>
        public async void AddDeviceCommand()
        {
            var wirelessDevices = new SortedList<int, object>();
            var remainingOutputs = new SortedList<int, object>();
            foreach (var input in _inputDevices)
            {
                wirelessDevices.Add(input.Id, input);
            }
            foreach (var output in _outputDevices)
            {
                if (output is ICpxWirelessOutput wirelessOutput)
                {
                    if (_support.WirelessSirenWithZones)
                    {
                        wirelessDevices.Add((int)wirelessOutput.WirelessDevice.Number, output);
                    }
                    else
                    {
                        // Without zone support, a wireless output is keyed by its Id plus its
                        // OutputNumberOffset. These keys must not clash with wired output Ids in
                        // the same list.
                        remainingOutputs.Add(wirelessOutput.Id + wirelessOutput.OutputNumberOffset, output);
                    }
                }
                else
                {
                    remainingOutputs.Add(output.Id, output);
                }
            }
            var devices = wirelessDevices.Values.Concat(remainingOutputs.Values);

            // With no devices at all, an alert is shown and the dialog is never opened.
            if (!devices.Any())
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.NoDevicesToAdd)));
                return;
            }

            var viewModel = Mvx.IoCProvider.IoCConstruct<AddDeviceToPartitionViewModel>();
            viewModel.CallerPartition = Partition;

            var result = await _navigationService.Navigate<IEnumerable<object>, IEnumerable<object>>(viewModel, devices);
            // A null result means the dialog was cancelled, so no flags are changed.
            if (result == null)
            {
                return;
            }

            // Every currently connected device is detached first, so devices left out of the
            // result end up removed. A detached wireless keypad gets its resync value set to
            // byte.MaxValue.
            foreach (var input in _connectedInputs)
            {
                input.Partitions[Partition.Id] = false;
                if (input is IWirelessKeypad wKeypad)
                {
                    wKeypad.WirelessDevice.KeeloqCounter.Resync = byte.MaxValue;
                }
            }

            foreach (var output in _connectedOutputs)
            {
                output.Partitions[Partition.Id] = false;
            }

            foreach (var device in result)
            {
                if (device is IInput input)
                {
                    // A wireless keypad may belong to one partition only. All of its flags are
                    // cleared before this partition's flag is set, and its resync value is set to
                    // this partition's Id.
                    if (input is IWirelessKeypad)
                    {
                        foreach (var key in input.Partitions.Keys.ToArray())
                        {
                            input.Partitions[key] = false;
                        }
                        ((IWirelessKeypad)input).WirelessDevice.KeeloqCounter.Resync = (ushort)Partition.Id;
                    }
                    input.Partitions[Partition.Id] = true;

                    // Recomputes the partition label shown for the device from its updated flag
                    // map.
                    if (input is IPartitionDisplayer displayer)
                    {
                        displayer.PartitionInfo = PartitionHelper.CreatePartitionInfo(input.Partitions);
                    }
                }

                if (device is IOutput output)
                {
                    output.Partitions[Partition.Id] = true;
                    if (output is IPartitionDisplayer displayer)
                    {
                        displayer.PartitionInfo = PartitionHelper.CreatePartitionInfo(output.Partitions);
                    }
                }
            }
            // Rebuilds the displayed list from the new flags and then tells listeners that
            // partition membership changed.
            UpdateConnectedDevicesDisplay();
            ConnectedDevicesGroupsChanged();
        }

        /// <summary>
        /// Asks for confirmation with the number of selected items. Declining returns before
        /// anything is removed. The group ids from before the removal are kept so that a vanished
        /// group can be detected.
        /// </summary>
        public async void RemoveDevicesCommand(object elements)
        {
            var modelsCollection = ((IEnumerable)elements).Cast<object>().ToArray();
            var previousUsedGroupIds = ConnectedDevicesViewModels.Cast<IGroupedModel>().Select(d => d.Group.GroupId).Distinct().ToArray();

            if (modelsCollection.Any())
            {
                var itemsToDelete = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                if (!await _navigationService.Navigate<int, bool>(itemsToDelete, modelsCollection.Count()))
                {
                    return;
                }
                RemoveDevices(modelsCollection);
            }

            var usedGroupIds = ConnectedDevicesViewModels.Cast<IGroupedModel>().Select(d => d.Group.GroupId).Distinct().ToArray();
            // RemoveDevices has already published the change. A second message is sent only when
            // DifferenceWith reports group ids that no longer appear in the list.
            if(previousUsedGroupIds.DifferenceWith(usedGroupIds).Any())
            {
                ConnectedDevicesGroupsChanged();
            }
        }

        /// <summary>
        /// Removes each model on its own and then publishes a single partitions-changed message for
        /// the whole batch.
        /// </summary>
        public void RemoveDevices(object[] modelsCollection)
        {
            foreach (var model in modelsCollection)
            {
                RemoveDeviceCommand(model);
            }
            ConnectedDevicesGroupsChanged();
        }

        /// <summary>
        /// Clears this partition's flag on whichever device types the model matches. The checks are
        /// not exclusive, so a model that matches several types is handled by each matching branch.
        /// </summary>
        public void RemoveDeviceCommand(object deviceViewModel)
        {
            var partitionId = Partition.Id;
            if (deviceViewModel is CpxWiredInputObservable wiredInput)
            {
                wiredInput.Partitions[partitionId] = false;
            }
            if (deviceViewModel is CpxWiredOutputObservable wiredOutput)
            {
                wiredOutput.Partitions[partitionId] = false;
            }
            if (deviceViewModel is WirelessInputObservable wirelessInput)
            {
                wirelessInput.Partitions[partitionId] = false;
            }
            if (deviceViewModel is CpxWirelessOutputObservable wirelessOutput)
            {
                wirelessOutput.Partitions[partitionId] = false;
            }

            if (deviceViewModel is WirelessKeypadObservable kp)
            {
                // A KP4W keypad shows an alert and returns early. It stays in the list, and the
                // keypad flag reset and resync below are skipped for it.
                if (kp is KP4WObservable)//remove not allowed, show message like KP4W cannot be deleted.
                {
                    _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.KP4WKeypadCannotBeRemoved)));
                    return;
                }
                kp.Partitions[partitionId] = false;
                // A keypad leaving the partition gets the same byte.MaxValue resync value that
                // AddDeviceCommand gives to detached keypads.
                kp.WirelessDevice.KeeloqCounter.Resync = byte.MaxValue;
            }
            ConnectedDevicesViewModels.Remove(deviceViewModel);
        }

        public void Remove()
        {
            // This class does not delete the partition itself. It publishes a request carrying a
            // callback that closes this screen, and the receiver of the message decides when to
            // run it.
            _messenger.Publish(new RemovePartitionMessage(this, Partition, async () => { await CloseCommand(); }));
        }

        /// <summary>
        /// Auto-arming and auto-disarming time rows are nested as children of their check boxes.
        /// The general and sound groups define the order of the rows on screen.
        /// </summary>
        private void InitializeGroups()
        {
            _isAutoArming.Items = new List<ListItemModel>
            {
                _autoArming
            };
            _isAutoDisarming.Items = new List<ListItemModel>
            {
                _autoDisarming
            };
            GeneralOptionsGroup.Items = new List<ListItemModel>
            {
                _name,
                _partitionNumber,
                _default,
                _timeForExit,
                _alarmTime,
                _isAutoArming,
                _isAutoDisarming
            };
            SoundSignallingGroup.Items = new List<ListItemModel>
            {
                _soundSignallingOfTimeForEntry,
                _soundSignallingOfTimeForExit
            };
        }

        /// <summary>
        /// A null selection is ignored. Otherwise the left menu switches to Devices with the
        /// selected device.
        /// </summary>
        public void NavigateConnectedDeviceCommand(object element)
        {
            if (element == null)
            {
                return;
            }
            _messenger.Publish(new LeftMenuSelectMessage(this, MenuItemType.Devices, element));
        }

        /// <summary>
        /// Raised only when the selected number really changes the partition's Id.
        /// </summary>
        public event Action PartitionNumberUpdated;
        /// <summary>
        /// The combo shows Id plus one. For example, choosing 3 sets Id to 2, and the name hint is
        /// refreshed with the default name for Id 2.
        /// </summary>
        private void UpdatePartitionNumber()
        {
            if (_partitionNumber.ComboBoxItems.Count == 0 || _partitionNumber.SelectedItem == null)
            {
                return;
            }
            short viewId = (short)(((int)_partitionNumber.SelectedItem) - 1);
            if (Partition.Id != viewId)
            {
                Partition.Id = viewId;
                _name.Hint = CpxPartition.GetDefaultName(viewId);
                PartitionNumberUpdated?.Invoke();
            }
        }

        /// <summary>
        /// Lists the Ids from 0 to Counts.Partitions minus 1 that no other partition uses, plus the
        /// current Id, each shown plus one. For example, with 4 partitions, Ids 0 and 2 in use and
        /// a current Id of 2, the list is 2, 3, 4.
        /// </summary>
        private void UpdatePartitionNumberList()
        {
            var observableDevice = _context.ObservableDevice;
            var numberOfPartitions = observableDevice.Counts.Partitions;
            var portitionsList = new List<object>(numberOfPartitions);
            for (int viewPartitionNumber = 0; viewPartitionNumber < numberOfPartitions; viewPartitionNumber++)
            {
                if (!observableDevice.Partitions.Any(p => p.Id == viewPartitionNumber) //Get all unused numbers
                    || Partition.Id == viewPartitionNumber) // Or add current
                {
                    portitionsList.Add(viewPartitionNumber + 1);
                }
            }

            // Removing the handler before adding it means it is attached exactly once, however
            // many times the view appears. It is attached again before the selection is set, so
            // that assignment goes through UpdatePartitionNumber.
            _partitionNumber.ChangeStateAction -= UpdatePartitionNumber;
            _partitionNumber.ComboBoxItems = portitionsList;
            _partitionNumber.ChangeStateAction += UpdatePartitionNumber;
            // The selection matches Partition.Number. If no entry matches, FirstOrDefault gives
            // null and the null guard in UpdatePartitionNumber ignores it.
            _partitionNumber.SelectedItem = _partitionNumber.ComboBoxItems.FirstOrDefault(o => (int)o == Partition.Number);
        }

        /// <summary>
        /// Copies each control's value to the partition as soon as it changes. Using assignment
        /// rather than += means running this again replaces the handlers instead of stacking them.
        /// </summary>
        private void AddActions()
        {
            _name.ChangeStateAction = () => { Partition.Name = _name.Value; };
            _default.ChangeStateAction = () => { Partition.IsDefault = _default.Checked; };
            _timeForExit.ChangeStateAction = () => { Partition.TimeForExit = (short)_timeForExit.SelectedValueInCustomValueType.Value; };
            _alarmTime.ChangeStateAction = () => { Partition.AlarmTime = (short)_alarmTime.SelectedValueInCustomValueType.Value; };
            _soundSignallingOfTimeForExit.ChangeStateAction = () => { Partition.IsSoundSignallingOfTimeForExit = _soundSignallingOfTimeForExit.Checked; };
            _soundSignallingOfTimeForEntry.ChangeStateAction = () => { Partition.IsSoundSignallingOfTimeForEntry = _soundSignallingOfTimeForEntry.Checked; };
        }
        #endregion

        #region Load&Save
        /// <summary>
        /// Reads the device's supported properties first, because the auto-arming rows and
        /// UpdateContext both depend on them, and then loads every control from the partition.
        /// </summary>
        public void Initialize(CpxPartitionObservable partition)
        {
            Support = _context.CurrentContext.Properties.Support;
            Partition = partition;
            _name.Value = partition.Name;
            _name.Hint = CpxPartition.GetDefaultName(partition.Id);
            _default.Checked = partition.IsDefault;
            _soundSignallingOfTimeForEntry.Checked = partition.IsSoundSignallingOfTimeForEntry;
            _soundSignallingOfTimeForExit.Checked = partition.IsSoundSignallingOfTimeForExit;
            var timeForExit = partition.TimeForExit;
            _timeForExit.LoadValueFrom(timeForExit, false);
            var alarmTime = partition.AlarmTime;
            _alarmTime.LoadValueFrom(alarmTime, true);
            AddActions();

            // Both auto rows follow the same PartitionAutoArming support flag, so auto-disarming
            // is hidden whenever auto-arming is unsupported.
            _isAutoArming.IsVisible = Support.PartitionAutoArming;
            _isAutoDisarming.IsVisible = Support.PartitionAutoArming;
            _isAutoArming.Checked = partition.IsAutoArmingTime;
            // The stored times are times of day. They are added to today's date for the picker,
            // and UpdateContext takes TimeOfDay back from it.
            _autoArming.Time = DateTime.Today + partition.AutoArmingTime;
            _isAutoDisarming.Checked = partition.IsAutoDisarmingTime;
            _autoDisarming.Time = DateTime.Today + partition.AutoDisarmingTime;
        }
        #endregion

        #region Update
        /// <summary>
        /// Devices that are not CPX are ignored. Each parameter is read for the partition's Id,
        /// changed, and written back into device.Config.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!(device is ICpxDevice cpxDevice))
            {
                return;
            }
            var id = _partition.Id;

            var name = _memoryMapService.GetParam<CpxPartitionName>(device.Config, id);
            name.Value = _name.Value;
            _memoryMapService.SetParam(device.Config, name);

            var options = _memoryMapService.GetParam<CpxPartitionOptions>(device.Config, id);
            // The panel stores the sound options inverted, so a checked box is written as false.
            options.IsNotSoundSignalingOfTimeForEntry = !_soundSignallingOfTimeForEntry.Checked;
            options.IsNotSoundSignalingOfTimeForExit = !_soundSignallingOfTimeForExit.Checked;
            options.IsDefault = _default.Checked;
            // Every save marks the partition as enabled.
            options.IsDisable = false;//to enable
            _memoryMapService.SetParam(device.Config, options);

            // The value in seconds from the control is converted by SecondsToTenMiliseconds and
            // stored as uint.
            var exit = _timeForExit.SelectedValueInCustomValueType.Value;
            var timeForExit = _memoryMapService.GetParam<CpxPartitionTimeForExit>(device.Config, id);
            timeForExit.Value = (uint)Converters.SecondsToTenMiliseconds(exit);
            _memoryMapService.SetParam(device.Config, timeForExit);

            var alarm = _alarmTime.SelectedValueInCustomValueType.Value;
            var alarmTime = _memoryMapService.GetParam<CpxPartitionAlarmTime>(device.Config, id);
            alarmTime.Value = (uint)Converters.SecondsToTenMiliseconds(alarm);
            _memoryMapService.SetParam(device.Config, alarmTime);

            // The timers are written only when the device supports auto-arming. Otherwise the
            // stored timer parameters are left as they are.
            if (Support.PartitionAutoArming)
            {
                var autoArmingTimer = _memoryMapService.GetParam<CpxPartitionAutoArmimgTimer>(device.Config, id);
                autoArmingTimer.Time = _autoArming.Time.TimeOfDay;
                autoArmingTimer.IsEnable = _isAutoArming.Checked;
                _memoryMapService.SetParam(device.Config, autoArmingTimer);

                var autoDisarmingTimer = _memoryMapService.GetParam<CpxPartitionAutoDisarmingTimer>(device.Config, id);
                autoDisarmingTimer.Time = _autoDisarming.Time.TimeOfDay;
                autoDisarmingTimer.IsEnable = _isAutoDisarming.Checked;
                _memoryMapService.SetParam(device.Config, autoDisarmingTimer);
            }

            // After the memory map has been written, a partition built from the observable is
            // added to the device's partition collection.
            var options2 = PartitionFactory.GetPartition(_partition);
            cpxDevice.Partitions.Add(options2);
        }

        /// <summary>
        /// Only a PartitionsChangedMessage is published. Subscribers decide what to refresh.
        /// </summary>
        public void ConnectedDevicesGroupsChanged()
        {
            _messenger.Publish(new PartitionsChangedMessage(this));
        }
        #endregion
    }
}
