using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.Models.NewZoneOrDevice;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.MvvmApp.Models;
using Application.Core.Resources;
using Application.Core.Factories;
using Application.Core.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class InputsOutputsDynamicViewModel : BaseViewModel, IContextUpdater,
        IListItemSelector, IListSelectedItemViewDisplayer
    {
        private BaseViewModel _selectedItem;
        private int _selectedIndex;
        private ObservableCollection<BaseViewModel> _inputsOutputsViewModels;

        private readonly IDataContext _context;
        private readonly IMemoryMapService _memoryMapService;
        private bool _suppressSorting;

        public BaseViewModel SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // SavedIndex copies every SelectedIndex write, including -1.
                SavedIndex = value;
                SetProperty(ref _selectedIndex, value);
            }
        }

        public ObservableCollection<BaseViewModel> InputsOutputsViewModels
        {
            get => _inputsOutputsViewModels;
            set => SetProperty(ref _inputsOutputsViewModels, value);
        }

        public int SavedIndex { get; set; }

        public bool IsMultiList { get; set; }

        public DeviceSupportedProperties Support { get; set; }

        public override string Title => Resource.InputsOutputs;

        public InputsOutputsDynamicViewModel(IDataContext context, IMemoryMapService memoryMapService)
        {
            _context = context;
            _memoryMapService = memoryMapService;
            SelectedIndex = -1;
            CreateObservableCollections();

            // Strong references keep these handlers alive. The tokens are kept in
            // _subscriptionTokens.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<PartitionsChangedMessage>(PartitionsChanged, MvxReference.Strong));
        }

        private void PartitionsChanged(PartitionsChangedMessage obj)
        {
            ViewAppearing();
        }

        public async void SetContentCommand(object viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            if (viewModel is BaseViewModel singleViewModel)
            {
                singleViewModel.ViewAppearing();
                await _navigationService.Navigate(singleViewModel);
                return;
            }

            // Any non-null value that is not a single view model must be an ICollection<object>,
            // or this cast throws. A multiple selection clears SelectedItem instead of navigating.
            var baseViewModels = ((ICollection<object>)viewModel).Where(e => e is BaseViewModel)
                .Cast<BaseViewModel>();
            if (baseViewModels.Any())
            {
                if (baseViewModels.Count() > 1)
                {
                    SelectedItem = null;
                }
                else
                {
                    baseViewModels.ElementAt(0).ViewAppearing();
                    await _navigationService.Navigate(baseViewModels.ElementAt(0));
                }
            }
            else
            {
                SelectedItem = null;
            }
        }

        private void CreateObservableCollections()
        {
            _inputsOutputsViewModels = new ObservableCollection<BaseViewModel>();
            _inputsOutputsViewModels.CollectionChanged += OnInputsOutputsChanged;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            foreach (var zone in InputsOutputsViewModels)
            {
                zone.ViewAppearing();
            }
        }

        /// <summary>
        /// A Remove only refreshes the groups. Any other change sorts the list first and then
        /// refreshes the groups.
        /// </summary>
        private void OnInputsOutputsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_suppressSorting)
                return;
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                UpdateFilteredCollection();
                return;
            }

            OnReorder();
        }

        private void UpdateFilteredCollection()
        {
            // Every item receives the same set of group ids that are currently present, so the
            // groups stay consistent after adds and removes.
            var groupIds = _inputsOutputsViewModels.Cast<IGroupedModel>().Select(d => d.Group.GroupId).Distinct();
            for (var i = 0; i < _inputsOutputsViewModels.Count; i++)
            {
                var item = _inputsOutputsViewModels[i] as IGroupedModel;
                item.Group = new ModelGroup(item.Group.GroupId, item.Group.GroupTitle, groupIds);
            }

            // A new collection instance is assigned so the property change notifies the bound list
            // to rebind.
            InputsOutputsViewModels = new ObservableCollection<BaseViewModel>(_inputsOutputsViewModels);
            _inputsOutputsViewModels.CollectionChanged += OnInputsOutputsChanged;
        }
        private void OnReorder()
        {
            if (_suppressSorting)
                return;
            CreateSortedCollection();
            UpdateFilteredCollection();
        }

        private void OnRoleChange(WiredInputOutputTransmitterViewModel sender)
        {
            OnReorder();
        }

        private void OnArmingPartitionChange(short id)
        {
            // Every line first disconnects its devices from the changed partition, and then all
            // lines refresh.
            foreach (var x in _inputsOutputsViewModels.OfType<WiredInputOutputTransmitterViewModel>())
            {
                x.DisconnectDevicesForPartition(id);
            }
            ViewAppearing();
        }

        private void CreateSortedCollection()
        {
            // Items that are not IOrderedViewModel<uint> are dropped from the sorted collection.
            var sortedList =
                _inputsOutputsViewModels.OfType<IOrderedViewModel<uint>>().OrderBy(k => k.OrderKey).Cast<BaseViewModel>();
            _inputsOutputsViewModels = new ObservableCollection<BaseViewModel>(sortedList);
            _inputsOutputsViewModels.CollectionChanged += OnInputsOutputsChanged;
        }

        private void Initialize(NewConfigurationMessage message)
        {
            // Sorting is suppressed while lines are added in bulk, so each Add does not rebuild
            // the list. The single Reset below then sorts and groups once.
            _suppressSorting = true;
            Clear();
            Support = _context.CurrentContext.Properties.Support;
            var observableDevice = _context.ObservableDevice;
            foreach (var input in observableDevice.WiredInputs.Cast<WiredInputTransmitterObservable>())
            {
                CreateInputOutput(input.Id, input, null, false);
            }

            foreach (var output in observableDevice.WiredOutputs.Cast<WiredOutputTransmitterObservable>())
            {
                // CreateInputOutput takes a short id, so the output id is cast to match.
                CreateInputOutput((short)output.Id, null, output, true);
            }
            _suppressSorting = false;
            OnInputsOutputsChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            SelectedIndex = -1;
            SelectedItem = null;
            ViewAppearing();
        }

        private void Clear()
        {
            foreach (var dynamicLine in _inputsOutputsViewModels)
            {
                dynamicLine.Dispose();
            }

            CreateObservableCollections();
            SelectedItem = null;
        }

        private void Search(SearchMessage message)
        {
            var searchedGroup = new SearchedElementsGroup
            {
                Header = Title
            };

            foreach (var searched in _inputsOutputsViewModels)
            {
                if (searched is ISearchViewModel createdZone)
                {
                    createdZone.Search(this, message, searchedGroup);
                }
            }

            message.SearchElementsGroups.Add(searchedGroup);
        }

        public void UpdateContext(IDevice device, bool validates = true)
        {
            var config = device.Config;
            device?.WiredInputs.Clear();
            device?.WiredOutputs.Clear();
            // Every line id starts as free. Each configured line removes its own id, and the ids
            // left over are written as not configured and as the input role.
            List<int> freeInputsIds = new List<int>(Enumerable.Range(0, device.Counts.WiredInputs));
            var inputConfigured = _memoryMapService.GetParam<TransmitterLineIsConfigured>(config);
            var lineRoleIsOutput = _memoryMapService.GetParam<TransmitterLineIsOutput>(config);
            foreach (var model in _inputsOutputsViewModels.OfType<IContextUpdater>())
            {
                model.UpdateContext(device);
                if (model is WiredInputOutputTransmitterViewModel viewModel)
                {
                    freeInputsIds.Remove(viewModel.Id);
                    inputConfigured.Set(viewModel.Id, true);
                    if (viewModel.LineRoleIsOutput)
                    {
                        device?.WiredOutputs.Add(OutputFactory.GetTransmitterWiredOutput(viewModel.WiredOutputViewModel.Output));
                        lineRoleIsOutput.Set(viewModel.Id, true);
                    }
                    else
                    {
                        device?.WiredInputs.Add(InputFactory.GetTransmitterWiredInput(viewModel.WiredInputViewModel.Input));
                        lineRoleIsOutput.Set(viewModel.Id, false);
                    }
                }
            }

            foreach (var freeId in freeInputsIds)
            {
                inputConfigured.Set(freeId, false);
                lineRoleIsOutput.Set(freeId, false);
            }

            // The bit params are written back only after every line id, used or free, has been
            // set.
            _memoryMapService.SetParam(config, inputConfigured);
            _memoryMapService.SetParam(config, lineRoleIsOutput);

            var outputPhoneNumbers = _memoryMapService.GetDtaParam<TransmitterWiredOutputActivePhoneNumbers>(config, InPool: false);
            var outputActivatePhoneNumbers = _memoryMapService.GetDtaParam<TransmitterWiredOutputActivationPhoneNumbers>(config, InPool: false);
            // Both lists are rebuilt from the current lines, so a removed output or a line that is
            // now an input leaves no entry behind.
            outputPhoneNumbers.PhoneNumbers.Clear();
            outputActivatePhoneNumbers.Messages.Clear();
            foreach (var model in _inputsOutputsViewModels.OfType<WiredInputOutputTransmitterViewModel>())
            {
                var outModel = model.WiredOutputViewModel;
                if (model.LineRoleIsOutput && outModel != null && outModel.Output != null && outModel.Output.IsActivePhoneNumber)
                {
                    // Each active output adds one activation message and one PhoneNumberOptions
                    // entry per phone slot, so both lists keep the same length and order. With 2
                    // such outputs and 3 slots, each list gets 6 entries.
                    for (var j = 0; j < device.Counts.WiredOutputPhoneNumbers; j++)
                    {
                        // With more than one slot, each number is formatted with its output id and
                        // slot index. With a single slot, it is stored unchanged.
                        outputActivatePhoneNumbers.Messages.Add(device.Counts.WiredOutputPhoneNumbers > 1
                            ? Functions.PhoneNumberToEC1Format(outModel.Output.ActivatePhoneNumbers[j],
                                outModel.Output.Id, j)
                            : outModel.Output.ActivatePhoneNumbers[j]);
                        outputPhoneNumbers.PhoneNumbers.Add(new TransmitterWiredOutputActivePhoneNumbers.PhoneNumberOptions
                        {
                            Something1 = 0,
                            Count = 1,
                            Something3 = 0,
                            Something4 = 1,
                            OutputIds = new List<byte> { (byte)outModel.Output.Id }
                        });
                    }
                }
            }

            _memoryMapService.SetDtaParam(config, outputPhoneNumbers);
            _memoryMapService.SetDtaParam(config, outputActivatePhoneNumbers);
            _logger.Info($"{this} updated context");
        }

        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
            SetContentCommand(viewModel);
            // IndexOf returns -1 when the view model is not in the list, which leaves nothing
            // selected.
            var index = _inputsOutputsViewModels.IndexOf(viewModel);
            SelectedIndex = index;
        }

        public void SelectListItem(object item)
        {
            BaseViewModel viewModel = null;
            if (item is WiredInputOutputTransmitterViewModel wioViewModel)
            {
                viewModel = wioViewModel;
            }
            else if (item is WiredInputTransmitterObservable wiredInput)
            {
                viewModel = _inputsOutputsViewModels.OfType<WiredInputOutputTransmitterViewModel>()
                    .FirstOrDefault(wi => wi.WiredInputViewModel.Input == wiredInput);
            }
            else if (item is WiredOutputTransmitterObservable wiredOutput)
            {
                viewModel = _inputsOutputsViewModels.OfType<WiredInputOutputTransmitterViewModel>()
                    .FirstOrDefault(wi => wi.WiredOutputViewModel.Output == wiredOutput);
            }

            if (viewModel != null)
            {
                ChangeSelectedItem(viewModel);
            }
        }

        public async void AddInputOutputCommand()
        {
            // Inputs and outputs together cannot exceed the number of lines. Checking this here
            // also ensures the dialog has at least one free number to offer.
            if (_inputsOutputsViewModels.Count >= _context.CurrentContext.Counts.WiredInputs)
            {
                _messenger.Publish(
                    new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.LinesLimitHasBeenReached)));
                return;
            }

            var vm = Mvx.IoCProvider.IoCConstruct<AddLineBidirectionalDialogViewModel>();
            var addedItem = await _navigationService.Navigate<InputsOutputsDynamicViewModel, NewBidirectionalLine>(vm, this);
            if (addedItem == null)
            {
                return;
            }

            // The new line is added to the context first. OnRoleChange then re-sorts the list so
            // the line lands in its ordered place before it is selected.
            var viewModel = CreateInputOutput(addedItem.LineNumber, null, null, addedItem.IsRoleOutput);
            viewModel.AddToContext();
            OnRoleChange(viewModel);
            SelectListItem(viewModel);
        }

        private short GetFirstId()
        {
            var all = Enumerable.Range(0, _context.CurrentContext.Counts.WiredInputs);
            var used = _inputsOutputsViewModels.OfType<IOrderedViewModel<uint>>().Select(k => (int)k.OrderKey);
            return (short)all.Except(used).FirstOrDefault();
        }

        private WiredInputOutputTransmitterViewModel CreateInputOutput(short id, WiredInputTransmitterObservable inputObservable, WiredOutputTransmitterObservable outputObservable, bool isOutputRole)
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<WiredInputOutputTransmitterViewModel>();
            viewModel.Reorder += OnReorder;
            viewModel.RoleChanged += OnRoleChange;
            viewModel.ArmingPartitionChanged += OnArmingPartitionChange;
            viewModel.Initialize(id, inputObservable, outputObservable, isOutputRole);
            _inputsOutputsViewModels.Add(viewModel);
            return viewModel;
        }

        public async void RemoveElementsCommand(object elements)
        {
            if (elements == null)
            {
                return;
            }
            var modelsCollection = ((IEnumerable)elements).Cast<BaseViewModel>().ToArray();
            if (modelsCollection.Length != 0)
            {
                var confirmationDialog = DialogAssistant.AskUser(DialogType.RemoveElements, modelsCollection.Length);
                var result = await _navigationService.Navigate<DialogResult>(confirmationDialog);
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                // Sorting is suppressed so that each Remove does not rebuild the list. The list is
                // refreshed once after the loop.
                _suppressSorting = true;
                var parentIndex = SelectedIndex;
                foreach (var model in modelsCollection)
                {
                    // After the loop, parentIndex is the index of the last removed model, taken
                    // before it was removed.
                    parentIndex = _inputsOutputsViewModels.IndexOf(model);
                    await RemoveSingleElementCommand(model, showRemoveDialog: false);
                }
                _suppressSorting = false;
                UpdateFilteredCollection();
                if (_inputsOutputsViewModels.Count > 0)
                {
                    // If that index now points one past the end, selection moves back one. For
                    // example, removing the last of 5 items leaves index 4 with count 4, so index
                    // 3 is selected.
                    if (_inputsOutputsViewModels.Count == parentIndex)
                    {
                        parentIndex--;
                    }

                    SelectedIndex = parentIndex;
                }
                else
                {
                    SelectedIndex = -1;
                    SelectedItem = null;
                }
            }
        }

        public async Task<bool> RemoveSingleElementCommand(BaseViewModel viewModel, bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                if (!await _navigationService.Navigate<int, bool>(vm, 1))
                {
                    return false;
                }
            }

            // The line is detached from the device context before it is disposed and taken out of
            // the list.
            if (viewModel is IContextDisposableViewModel contextViewModel)
            {
                contextViewModel.ContextDispose();
            }

            viewModel.Dispose();
            // Unless sorting is suppressed, this Remove refreshes the groups without re-sorting.
            _inputsOutputsViewModels.Remove(viewModel);
            return true;
        }
    }
}
