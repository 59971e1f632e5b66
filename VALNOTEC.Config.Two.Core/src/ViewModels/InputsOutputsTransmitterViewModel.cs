/*
 * Keeps an ordered list of child view models, one per wired input and output of a transmitter, in
 * step with the shared device data. A new-configuration message tears the list down and rebuilds
 * it from the device's observable inputs and outputs. Sorting is held off while items are added
 * and then run once. Sorting puts inputs before outputs, each ordered by its order key, and then
 * refreshes every item's group so it knows all groups present. Search and partition messages and
 * selection requests are passed on to the children. UpdateContext writes the list back into a
 * device, including the phone-number activation parameters in its memory map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using MvvmCross;
using MvvmCross.ViewModels;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.Outputs;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Container screen for the inputs and outputs: it fills a device from its children, selects
    /// list items and navigates to a chosen item's view.
    /// </summary>
    public class InputsOutputsTransmitterViewModel : BaseViewModel, IContextUpdater, IListItemSelector, IListSelectedItemViewDisplayer
    {
        #region Public properties

        private BaseViewModel _selectedItem;

        public BaseViewModel SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        private int _selectedIndex;

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // Every assignment through this property also overwrites SavedIndex, so the two
                // agree afterwards; SavedIndex can still be set on its own later.
                SavedIndex = value;
                SetProperty(ref _selectedIndex, value);
            }
        }

        private ObservableCollection<BaseViewModel> _inputsOutputsViewModels;

        /// <summary>
        /// The list the view binds to. Sorting and regrouping replace the whole collection instead
        /// of moving items, and the replacement is published through this setter.
        /// </summary>
        public ObservableCollection<BaseViewModel> InputsOutputsViewModels
        {
            get => _inputsOutputsViewModels;
            set => SetProperty(ref _inputsOutputsViewModels, value);
        }

        public int SavedIndex { get; set; }

        public bool IsMultiList { get; set; }

        /// <summary>
        /// Filled from the current context's properties each time a new configuration is loaded; it
        /// keeps its default until the first one arrives.
        /// </summary>
        public DeviceSupportedProperties Support { get; set; }

        public override string Title => Resource.InputsOutputs;

        #endregion Public properties

        #region Contructors

        public InputsOutputsTransmitterViewModel(IDataContext context, IMemoryMapService memoryMapService)
        {
            _context = context;
            _memoryMapService = memoryMapService;
            // -1 marks no item selected and, through the setter, also sets SavedIndex to -1.
            SelectedIndex = -1;

            // The collection is created before subscribing, so a configuration message handled by
            // Initialize finds a collection to clear.
            CreateObservableCollections();
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            _subscriptionTokens.Add(_messenger.Subscribe<Messages.PartitionsChangedMessage>(PartitionsChanged));
        }


        /// <summary>
        /// A partition change only refreshes this screen and all children through ViewAppearing;
        /// the list itself is not rebuilt.
        /// </summary>
        private void PartitionsChanged(Messages.PartitionsChangedMessage obj)
        {
            ViewAppearing();
        }

        #endregion Contructors

        #region Methods

        /// <summary>
        /// MvvmCross command to set the view content
        /// </summary>
        /// <param name="viewModel">A viewmodel (or a list of viewmodels) which will be used to navigate</param>
        public async void SetContentCommand(object viewModel)
        {
            // Null navigates nowhere and leaves the current selection as it is.
            if (viewModel == null)
            {
                return;
            }

            // If it is a BaseViewModel, navigate to it
            if (
                viewModel is BaseViewModel baseViewModel
            )
            {
                baseViewModel.ViewAppearing();
                await _navigationService.Navigate(baseViewModel);
            }
            else  // If it is a list, select items
            {
                // Any value that is not a single view model is treated as a collection of objects,
                // and entries that are not view models are dropped. The query is lazy, so Any,
                // Count and ElementAt below each walk the collection again.
                var listViewModels =
                    ((ICollection<object>)viewModel)
                    .Where(e => e is BaseViewModel)
                    .Cast<BaseViewModel>();

                if (listViewModels.Any())
                {
                    // Navigate only if there is is only one view model
                    if (listViewModels.Count() > 1)
                    {
                        // Several view models give no single target, so the selection is cleared
                        // and nothing is shown. Exactly one is refreshed and navigated to.
                        SelectedItem = null;
                    }
                    else
                    {
                        listViewModels.ElementAt(0).ViewAppearing();
                        await _navigationService.Navigate(listViewModels.ElementAt(0));
                    }
                }
                else
                {
                    // An empty collection, or one holding no view models, also clears the
                    // selection.
                    SelectedItem = null;
                }
            }
        }

        private void CreateObservableCollections()
        {
            // Assigns the backing field, not the property, so no change notification is raised
            // here; a later sort publishes the list. The change handler is attached to this new
            // collection.
            _inputsOutputsViewModels = new ObservableCollection<BaseViewModel>();
            _inputsOutputsViewModels.CollectionChanged += OnInputsOutputsChanged;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            foreach (var item in InputsOutputsViewModels)
            {
                item.ViewAppearing();
            }
        }

        private void OnInputsOutputsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // During Initialize items are added in bulk with this flag set, so no Add starts a
            // full sort; Initialize runs one pass itself afterwards.
            if (_suppressSorting)
            {
                return;
            }

            // Removing an item cannot change the relative order of the rest, so only the groups
            // are refreshed. Adds, resets and other changes go through the full sort.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                UpdateFilteredCollection();
            }
            else
            {
                OnReorder();
            }
        }

        private void UpdateFilteredCollection()
        {
            // Every item must implement IGroupedModel for the cast. Example: if the inputs share
            // group id A and the outputs group id B, the list is [A, B]. Each item keeps its own
            // id and title but gets [A, B] as the groups present.
            var deviceType =
                _inputsOutputsViewModels
                    .Cast<IGroupedModel>()
                    .Select(d => d.Group.GroupId)
                    .Distinct()
                    .ToList();

            for (int i = 0; i < _inputsOutputsViewModels.Count; i++)
            {
                var groupedElement = _inputsOutputsViewModels[i] as IGroupedModel;

                groupedElement.Group = new ModelGroup(
                    groupedElement.Group.GroupId,
                    groupedElement.Group.GroupTitle,
                    deviceType
                );
            }

            // Publishing a new copy through the property raises the change notification, so the
            // view rebinds to the sorted, regrouped list.
            InputsOutputsViewModels =
                new ObservableCollection<BaseViewModel>(_inputsOutputsViewModels);

            
        }

        private BaseViewModel AddInitializableElement<TViewModel, TObservable>(TObservable element, bool updateContext = false)
            where TViewModel : class, IInitializableViewModel<TObservable>, IOrderedViewModel<uint>
            where TObservable : class
        {
            // With updateContext true the element counts as new. It is skipped, and null is
            // returned, if its Id is already on the device; otherwise it is also added to the
            // device's inputs or outputs. With false, as in Initialize, the element already
            // belongs to the device and only a view model is made for it.
            if (updateContext && CheckIfIdUsed(element))
            {
                return null;
            }

            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            viewModel.Initialize(element);

            if (updateContext)
            {
                if (element is WiredInputTransmitterObservable input)
                {
                    _context.ObservableDevice.WiredInputs.Add(input);
                }
                else if (element is WiredOutputTransmitterObservable output)
                {
                    _context.ObservableDevice.WiredOutputs.Add(output);
                }
            }

            // Lets an item ask for the whole list to be re-sorted through OnReorder.
            viewModel.Reorder += OnReorder;

            _inputsOutputsViewModels.Add(viewModel as BaseViewModel);

            return viewModel as BaseViewModel;
        }

        /// <summary>
        /// Checks if the Id of a element is used
        /// </summary>
        /// <param name="element">element to check id</param>
        private bool CheckIfIdUsed(object element)
        {
            // Ids are compared within one kind only, so an input and an output may share an Id.
            // Any other element type counts as unused.
            if (element is WiredInputTransmitterObservable inputObservable)
            {
                return _context.ObservableDevice.WiredInputs.Any(e => e.Id == inputObservable.Id);
            }

            if (element is WiredOutputTransmitterObservable outputObservable)
            {
                return _context.ObservableDevice.WiredOutputs.Any(e => e.Id == outputObservable.Id);
            }

            return false;
        }

        private void OnReorder()
        {
            // Also reached directly from item Reorder events, not only from collection changes, so
            // the suppression flag is checked here too.
            if (_suppressSorting)
            {
                return;
            }

            // Sorts first, then regroups and publishes, so the view receives the regrouped list
            // already in sorted order.
            CreateSortedCollection();

            UpdateFilteredCollection();
        }

        private void CreateSortedCollection()
        {
            // OrderBy is stable, so items with equal keys keep their previous relative order.
            // Example: inputs with keys 3 and 1 and an output with key 2 give [input 1, input 3,
            // output 2]. Outputs always follow all inputs, whatever their keys.
            var sortedWiredInputs =
                _inputsOutputsViewModels
                    .Where(e => e is WiredInputTransmitterViewModel)
                    .OfType<IOrderedViewModel<uint>>()
                    .OrderBy(k => k.OrderKey)
                    .Cast<BaseViewModel>();

            var sortedWiredOutputs =
                _inputsOutputsViewModels
                    .Where(e => e is WiredOutputTransmitterViewModel)
                    .OfType<IOrderedViewModel<uint>>()
                    .OrderBy(k => k.OrderKey)
                    .Cast<BaseViewModel>();

            // Only these two kinds are kept; any other view model in the list is left out of the
            // new collection.
            var query =
                sortedWiredInputs
                    .Concat(sortedWiredOutputs);

            // Written to the field without notification; UpdateFilteredCollection, which always
            // follows in OnReorder, publishes the result.
            _inputsOutputsViewModels =
                new ObservableCollection<BaseViewModel>(query);
        }

        #endregion Methods

        #region Construction

        /// <summary>
        /// True only while Initialize rebuilds the list; OnInputsOutputsChanged and OnReorder do
        /// nothing while it is set.
        /// </summary>
        private bool _suppressSorting;
        private readonly IDataContext _context;
        private readonly IMemoryMapService _memoryMapService;

        private void Initialize(NewConfigurationMessage message)
        {
            _suppressSorting = true;

            // Old view models are disposed before new ones are built.
            Clear();

            var observableDevice = _context.ObservableDevice;

            Support = _context.CurrentContext.Properties.Support;

            
            // Inputs are added before outputs, with updateContext left false because these
            // observables already belong to the device. The casts require every entry to be a
            // transmitter observable.
            foreach (var wiredInput in observableDevice.WiredInputs.Cast<WiredInputTransmitterObservable>()
            )
            {
                AddInitializableElement<WiredInputTransmitterViewModel,
                    WiredInputTransmitterObservable>(wiredInput);
            }

            foreach (var wiredOutput in observableDevice.WiredOutputs.Cast<WiredOutputTransmitterObservable>()
                )
            {
                AddInitializableElement<WiredOutputTransmitterViewModel,
                    WiredOutputTransmitterObservable>(wiredOutput);
            }
            
            _suppressSorting = false;
            // A Reset event is passed in by hand to run one sort and regroup over the full list,
            // which also publishes it to the view.
            OnInputsOutputsChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            // The selection is reset after the list is replaced, because an old index would point
            // into the previous list.
            SelectedIndex = -1;
            SelectedItem = null;
            
            ViewAppearing();
        }

        /// <summary>
        /// The fresh collection gets the change handler again through CreateObservableCollections.
        /// </summary>
        private void Clear()
        {
            foreach (var element in _inputsOutputsViewModels)
            {
                element.Dispose();
            }

            CreateObservableCollections();

            SelectedItem = null;
        }

        /// <summary>
        /// Each search adds exactly one group, headed by the screen title, to the message, even
        /// when no child matched. Only children implementing ISearchViewModel contribute.
        /// </summary>
        private void Search(SearchMessage message)
        {
            var searchedElements =
                new SearchedElementsGroup
                {
                    Header = Title
                };

            foreach (var inputOutput in _inputsOutputsViewModels)
            {
                if (inputOutput is ISearchViewModel searchable)
                {
                    searchable.Search(this, message, searchedElements);
                }
            }

            message.SearchElementsGroups.Add(searchedElements);
        }

        /// <summary>
        /// The device's input and output lists are cleared and refilled in list order: inputs
        /// first, each sorted by order key, then outputs. Each child first pushes its own state
        /// into the device, then its observable is converted by the factory and appended.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            var config = device.Config;
            device?.WiredInputs.Clear();
            device?.WiredOutputs.Clear();


            foreach (var inputOutput in _inputsOutputsViewModels.OfType<IContextUpdater>())
            {
                inputOutput.UpdateContext(device, validates);

                if (inputOutput is WiredInputTransmitterViewModel wiredInput && device != null)
                {
                    device.WiredInputs.Add(InputFactory.GetTransmitterWiredInput(wiredInput.Input));                    
                }

                if (inputOutput is WiredOutputTransmitterViewModel wiredOutput &&   device != null)
                {
                    device.WiredOutputs.Add(OutputFactory.GetTransmitterWiredOutput(wiredOutput.Output));   
               }
            }

            // Both parameters are read from the device config, emptied and rebuilt from scratch,
            // so outputs no longer marked active lose their entries.
            var phoneNumbersParam = _memoryMapService.GetDtaParam<TransmitterWiredOutputActivePhoneNumbers>(config, false);
            var phoneNumberMessagesParam = _memoryMapService.GetDtaParam<TransmitterWiredOutputActivationPhoneNumbers>(config, false);

            phoneNumbersParam.PhoneNumbers.Clear();
            phoneNumberMessagesParam.Messages.Clear();

              foreach (var inputOutput in InputsOutputsViewModels)
            {
                // Each output with phone activation on adds one message and one phone-number
                // option per phone-number slot. This keeps the two lists parallel: entry k of
                // Messages goes with entry k of PhoneNumbers. Example: two active outputs and a
                // slot count of 3 give six entries in each list. ActivatePhoneNumbers must hold at
                // least that many numbers.
                if (inputOutput is WiredOutputTransmitterViewModel wiredOutput
                    && wiredOutput.Output != null
                    && wiredOutput.Output.IsActivePhoneNumber)
                {
                    for (var outputPhoneNumberAddressSubParam = 0;
                        outputPhoneNumberAddressSubParam < device.Counts.WiredOutputPhoneNumbers;
                        outputPhoneNumberAddressSubParam ++)
                    {
                        // With more than one slot, the number is formatted together with the
                        // output Id and slot index; with a single slot it is stored as entered.
                        phoneNumberMessagesParam.Messages.Add(device.Counts.WiredOutputPhoneNumbers > 1
                            ? Functions.PhoneNumberToEC1Format(wiredOutput.Output.ActivatePhoneNumbers[outputPhoneNumberAddressSubParam], (int)wiredOutput.Output.Id, outputPhoneNumberAddressSubParam)
                            : wiredOutput.Output.ActivatePhoneNumbers[outputPhoneNumberAddressSubParam]);

                        // Each option names only this one output, through its Id cast to a byte.
                        phoneNumbersParam.PhoneNumbers.Add(
                            new TransmitterWiredOutputActivePhoneNumbers.PhoneNumberOptions
                            {
                                Something1 = 0,
                                Count = 1,
                                Something3 = 0,
                                Something4 = 1,
                                OutputIds = new List<byte>
                                {
                                    (byte) wiredOutput.Output.Id
                                }
                            });
                    }
                }
            }

            // Both rebuilt parameters are written back into the same config they were read from.
            _memoryMapService.SetDtaParam(config, phoneNumbersParam, true);
            _memoryMapService.SetDtaParam(config, phoneNumberMessagesParam, true);
        
            _logger.Info($"{this} updated context");
        }

        /// <summary>
        /// Navigation starts without being awaited, so the index is set at once. IndexOf gives -1
        /// for a view model not in the list, which also sets SavedIndex to -1.
        /// </summary>
        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
            SetContentCommand(viewModel);

            var index = _inputsOutputsViewModels.IndexOf(viewModel);
            SelectedIndex = index;
        }

        /// <summary>
        /// Finds the view model wrapping the given observable and selects it. Other types, or
        /// observables with no view model, leave the selection unchanged.
        /// </summary>
        public void SelectListItem(object item)
        {
            BaseViewModel viewModel = null;

            if (item is WiredInputTransmitterObservable wiredInput)
            {
                viewModel =
                    _inputsOutputsViewModels
                        .OfType<WiredInputTransmitterViewModel>()
                        .FirstOrDefault(wi => wi.Input == wiredInput);
            }
            else if (item is WiredOutputTransmitterObservable wiredOutput)
            {
                viewModel =
                    _inputsOutputsViewModels
                        .OfType<WiredOutputTransmitterViewModel>()
                        .FirstOrDefault(wi => wi.Output == wiredOutput);
            }

            if (viewModel != null)
            {
                ChangeSelectedItem(viewModel);
            }
        }

        #endregion Construction
    }
}
