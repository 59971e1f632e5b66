using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.DataContext;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.SmartTag;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Domain.WirelessDevices.MagneticContacts.Models;
using Application.Core.Exceptions;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.Models.NewZoneOrDevice;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.SmartHome;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.Models.ZonesAndDevices;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using ValidateDeviceTypeResult = VALNOTEC.Config.Two.Core.Models.ZonesAndDevices.ValidateDeviceTypeResult;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Acts as list selector, add/remove host and context updater for the devices screen; child
    /// view models get here through messages and the IoC container, never through direct references
    /// from the view.
    /// </summary>
    public class ZonesAndDevicesViewModel : BaseViewModel, IAddRemoveModel, IListItemSelector, IContextUpdater
    {
        /// <summary>
        /// Item shown in the detail pane; set to null when a multi-selection or an empty selection
        /// is made.
        /// </summary>
        private BaseViewModel _selectedItem;
        private int _selectedIndex;

        /// <summary>
        /// Master list of every child view model; its CollectionChanged handler keeps the sorted
        /// and bound lists in step unless _suppressSorting is set.
        /// </summary>
        private ObservableCollection<BaseViewModel> _zonesAndDevicesViewModels;
        /// <summary>
        /// Ordered copy rebuilt by CreateSortedCollection; RemoveSingleElementCommand removes from
        /// it directly so that a Remove event can refresh the bound list without sorting again.
        /// </summary>
        private ObservableCollection<BaseViewModel> _zonesAndDevicesViewModelsSorted;
        /// <summary>
        /// Bound list the view shows; each rebuild assigns a new instance, so property-change
        /// notification is raised for the whole list rather than per item.
        /// </summary>
        private ObservableCollection<BaseViewModel> _zonesAndDevicesViewModelsSortedAndFiltered;
        private readonly IDataContext _context;

        private readonly IInputService _inputService;
        private readonly IMemoryMapService _memoryMapService;
        private readonly ISmartTagService _smartTagService;
        private readonly IWirelessDeviceService _wirelessDeviceService;
        private readonly IRemoteControllerService _remoteControllerService;
        private readonly IAppConfigurationService _appConfigurationService;

        /// <summary>
        /// Set during bulk loads and bulk removals so that each single add or remove does not
        /// rebuild and re-link the whole list; the caller must clear it and trigger one refresh
        /// itself.
        /// </summary>
        private bool _suppressSorting;

        /// <summary>
        /// Line type of the last element added through the add dialog, passed as the navigation
        /// parameter the next time that dialog opens.
        /// </summary>
        private AddZoneOrDeviceDialogBaseViewModel.DeviceLineType _lastDeviceLineType;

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
                // Every index write is mirrored into SavedIndex before the property change is
                // raised, so SavedIndex holds the last index set, including -1.
                SavedIndex = value;
                SetProperty(ref _selectedIndex, value);
            }
        }

        public ObservableCollection<BaseViewModel> ZonesAndDevicesViewModelsSortedAndFiltered
        {
            get => _zonesAndDevicesViewModelsSortedAndFiltered;
            set => SetProperty(ref _zonesAndDevicesViewModelsSortedAndFiltered, value);
        }

        /// <summary>
        /// AddedItem and RemovedItem are set to true by the add and remove paths of this class and
        /// are not cleared here.
        /// </summary>
        public bool AddedItem { get; set; }
        public bool RemovedItem { get; set; }
        public int SavedIndex { get; set; }

        public bool IsMultiList { get; set; }

        /// <summary>
        /// Feature flags of the current panel, assigned in Initialize; CreateSortedCollection reads
        /// them, so sorting depends on a configuration having been loaded first.
        /// </summary>
        public DeviceSupportedProperties Support { get; set; }

        public ZonesAndDevicesViewModel(IMemoryMapService memoryMapService, IInputService inputService,
            ISmartTagService smartTagService, IWirelessDeviceService wirelessDeviceService, IDataContext context,
            IRemoteControllerService remoteControllerService, IAppConfigurationService appConfigurationService)
        {
            _memoryMapService = memoryMapService;
            _inputService = inputService;
            _wirelessDeviceService = wirelessDeviceService;
            _smartTagService = smartTagService;
            _context = context;
            _remoteControllerService = remoteControllerService;
            _appConfigurationService = appConfigurationService;

            // -1 marks "nothing selected"; ViewAppearing uses that value to decide whether to pick
            // a default item.
            SelectedIndex = -1;
            Title = Resource.Devices;

            CreateObservableCollections();

            // Strong subscriptions keep the handlers alive for as long as their tokens are held in
            // _subscriptionTokens, however little else references this view model.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<RemoveDeviceMessage>(RemoveDevice, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<InputModeChangedMessage>(InputModeChanged, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<NewZoneOrDeviceMessage>(AddZoneOrDevice, MvxReference.Strong));

            _subscriptionTokens.Add(_messenger.Subscribe<DevicesChangedMessage>(DevicesChanged, MvxReference.Strong));
        }

        /// <summary>
        /// Changes of the device model from elsewhere are handled by the same write-back as
        /// UpdateContext, with the message's validation flag passed on.
        /// </summary>
        private void DevicesChanged(DevicesChangedMessage message)
        {
            UpdateContext(message.Device, message.Validates);
        }

        /// <summary>
        /// The confirmation dialog is shown here; the sender's callback runs only when the user
        /// confirms and the element was removed.
        /// </summary>
        private async void RemoveDevice(RemoveDeviceMessage message)
        {
            if (await RemoveSingleElementCommand(message.ViewModel))
                message.RemovedAction();
        }

        private async void InputModeChanged(InputModeChangedMessage message)
        {
            var inputId = message.InputElement.Input.Id;
            var inputModel = message.InputElement;

            // Leaving tamper mode deletes the wired partner line that was created for it, if any.
            if (message.FromMode == InputMode.TEOL &&
                inputId < Constants.AddToTEOLInput)
                RemoveConnectedTEOL(inputModel);

            // Entering tamper mode either creates a wired partner on the line id+8 or, when that
            // line is taken, links to whatever element already occupies it.
            if (message.ToMode == InputMode.TEOL && inputId < Constants.AddToTEOLInput)
            {
                if (IsTEOLBLineAvailable(inputId + Constants.AddToTEOLInput))
                {
                    // The partner is built from the current settings of the base wired input, then
                    // given its own id and the name carried by the message; First throws if the
                    // base input is not in the context.
                    var wiredInput =
                        InputFactory.GetCpxWiredInput(
                            _context.ObservableDevice.WiredInputs.First(wi => wi.Id == inputId) as ICpxInput);
                    // Line ids are shorts, so the sum is cast back; for input 5 the new partner
                    // gets id 13.
                    wiredInput.Id = (short)(wiredInput.Id + Constants.AddToTEOLInput);
                    wiredInput.Name = message.Name;

                    var inputObservable = new CpxWiredInputObservable(wiredInput);
                    var connectedInputModel =
                        AddInitializableElement<WiredInputViewModel, CpxWiredInputObservable>(inputObservable, true) as
                            WiredInputViewModel;
                    // The link is set both ways so either input can show its partner.
                    inputModel.UpdateConnectedTEOL(connectedInputModel);
                    connectedInputModel.UpdateConnectedTEOL(inputModel);
                }
                else
                {
                    var format = Resource.ToAddTEOLBRemoveZone;
                    var toReplace = "{0}";
                    string text = format.Replace(toReplace, $"{inputId + Constants.AddToTEOLInput + 1}");
                    var infoViewModel = Mvx.IoCProvider.IoCConstruct<InfoDialogViewModel>();
                    infoViewModel.Title = Resource.ZoneTEOLB;
                    infoViewModel.InfoMessage = text;
                    infoViewModel.IsAlert = true;

                    // The alert is awaited so the user sees it before the link to the existing
                    // occupant is made.
                    await
                        _navigationService.Navigate(infoViewModel,
                            cancellationToken: default(System.Threading.CancellationToken));

                    // Looks for a wireless keypad, wireless input or wireless output already on
                    // the partner line; wireless outputs are matched by their device number, not
                    // their output id.
                    var currentSelectedModel = _zonesAndDevicesViewModels.FirstOrDefault(vm =>
                        (vm is WirelessKeypadViewModel k && k.Input.Id == inputId + Constants.AddToTEOLInput) ||
                        (vm is WirelessInputViewModel i && i.Input.Id == inputId + Constants.AddToTEOLInput) ||
                        (vm is WirelessOutputViewModel o && o.Output.WirelessDevice.Number == (uint)inputId + 8));

                    var smartDevice =
                        _context.ObservableDevice.SmartDevices.OfType<ISmartDeviceInput>().FirstOrDefault(sd =>
                            sd.LineIn == inputId + Constants.AddToTEOLInput);

                    // If no list item occupies the line, the input is linked to a smart device
                    // using it, which may itself be null.
                    if (currentSelectedModel == null)
                        inputModel.UpdateConnectedTEOL(smartDevice);
                    else
                    {
                        inputModel.UpdateConnectedTEOL(currentSelectedModel);
                    }
                }

                // Refreshes the base input's view so the new link is displayed.
                inputModel.ViewAppearing();
            }
        }


        /// <summary>
        /// Navigates to the item first and then selects its position in the bound list; an item not
        /// in that list gives index -1.
        /// </summary>
        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
            SetContentCommand(viewModel);

            var index = _zonesAndDevicesViewModelsSortedAndFiltered.IndexOf(viewModel);
            SelectedIndex = index;
        }

        /// <summary>
        /// All matches from this screen are collected into one group headed with the screen title;
        /// the group is added to the message even when nothing matched.
        /// </summary>
        private void Search(SearchMessage message)
        {
            var searchedElementsGroup = new SearchedElementsGroup()
            {
                Header = Title,
            };

            // Only children implementing ISearchViewModel take part; each decides itself whether
            // and how it adds to the group.
            foreach (var e in _zonesAndDevicesViewModels)
            {
                if (e is ISearchViewModel searchModel)
                    searchModel.Search(this, message, searchedElementsGroup);
            }

            message.SearchElementsGroups.Add(searchedElementsGroup);
        }


        /// <summary>
        /// Accepts either one view model or a collection of selected items from the view; a single
        /// item is refreshed and then shown in the detail pane.
        /// </summary>
        public async void SetContentCommand(object viewModel)
        {
            if (viewModel == null) return;

            if (viewModel is BaseViewModel vm)
            {
                vm.ViewAppearing();
                await _navigationService.Navigate(vm, cancellationToken: default(System.Threading.CancellationToken));
            }
            else
            {
                // For a multi-selection, only BaseViewModel entries are considered; anything else
                // in the collection is ignored.
                var vms = ((ICollection<object>)viewModel)
                    .Where(e => e is BaseViewModel)
                    .Cast<BaseViewModel>();

                if (vms.Any())
                {
                    // Two or more selected items clear the detail selection; exactly one is shown
                    // just as a single item would be.
                    if (vms.Count() > 1)
                    {
                        SelectedItem = null;
                    }
                    else
                    {
                        vms.ElementAt(0).ViewAppearing();
                        await _navigationService.Navigate(vms.ElementAt(0),
                            cancellationToken: default(System.Threading.CancellationToken));
                    }

                }
                else
                {
                    SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// On first display with more than one element and no selection, the item at index 1 of the
        /// bound list is selected by default.
        /// </summary>
        public override async void ViewAppearing()
        {
            RemovedItem = true;

            if (_zonesAndDevicesViewModels.Count > 1 && SelectedIndex == -1)
            {
                SelectedIndex = 1;
                SelectedItem = ZonesAndDevicesViewModelsSortedAndFiltered[1];
                SelectedItem?.ViewAppearing();
            }

            // All children are refreshed in parallel on the thread pool, and tamper links are
            // recomputed only after every refresh has finished.
            var viewModels = _zonesAndDevicesViewModels.ToList();
            await Task.Run(() =>
            {
                Parallel.ForEach(viewModels,
                (viewModel) => { viewModel.ViewAppearing(); });
            }).ContinueWith((t) => { });
            UpdateConnectedTEOLs();
        }

        /// <summary>
        /// Child view models are owned by this list, so they are disposed along with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            foreach (var viewModel in _zonesAndDevicesViewModels)
                viewModel.Dispose();
        }

        #region Managing Model

        /// <summary>
        /// A fresh master list is created with the change handler attached; Clear relies on this to
        /// replace the old list after disposing its items.
        /// </summary>
        private void CreateObservableCollections()
        {
            _zonesAndDevicesViewModels = new ObservableCollection<BaseViewModel>();
            _zonesAndDevicesViewModels.CollectionChanged += OnZonesAndDevicesChanged;
        }

        /// <summary>
        /// Called when any child raises Reorder and after each add; rebuilds the sorted list, then
        /// the bound list, then the tamper links, in that order because each step reads the
        /// previous one.
        /// </summary>
        private void OnReorder()
        {
            if (_suppressSorting) return;

            CreateSortedCollection();


            UpdateFilteredCollection();

            UpdateConnectedTEOLs();
        }

        /// <summary>
        /// For every wired input in tamper mode, finds its partner line (id+8 for ids under 8,
        /// otherwise id-8, so 12 pairs with 4) and links to the element using it.
        /// </summary>
        private void UpdateConnectedTEOLs()
        {
            foreach (var wiredInputModel in _zonesAndDevicesViewModels.OfType<WiredInputViewModel>())
            {
                if (wiredInputModel.Input.Mode == InputMode.TEOL)
                {
                    var wiredZoneDiff = wiredInputModel.Input.Id < Constants.AddToTEOLInput
                        ? Constants.AddToTEOLInput
                        : -Constants.AddToTEOLInput;

                    // A free partner line means there is nothing to link, so any stale link is
                    // cleared.
                    if (IsTEOLBLineAvailable(wiredInputModel.Input.Id + wiredZoneDiff))
                    {
                        wiredInputModel.UpdateConnectedTEOL(null);
                        continue;
                    }

                    // All candidate occupants are looked up; a wireless output matches by device
                    // number, a smart device by its input line.
                    var wirelessKeypadViewModel = _zonesAndDevicesViewModels.OfType<WirelessKeypadViewModel>().FirstOrDefault(km => km.Input.Id == wiredInputModel.Input.Id + wiredZoneDiff);
                    var wirelessInputViewModel = _zonesAndDevicesViewModels.OfType<WirelessInputViewModel>().FirstOrDefault(wi => wi.Input.Id == wiredInputModel.Input.Id + wiredZoneDiff);
                    var wirelessOutputViewModel = _zonesAndDevicesViewModels.OfType<WirelessOutputViewModel>().FirstOrDefault(wo => wo.Output.WirelessDevice.Number == wiredInputModel.Input.Id + wiredZoneDiff);
                    var smartDevice = _context.ObservableDevice.SmartDevices
                        .OfType<ISmartDeviceInput>().FirstOrDefault(sd => sd.LineIn == wiredInputModel.Input.Id + wiredZoneDiff);
                    var wiredInputViewModel = _zonesAndDevicesViewModels.OfType<WiredInputViewModel>().FirstOrDefault(wi => wi.Input.Id == wiredInputModel.Input.Id + wiredZoneDiff);

                    // When several candidates exist, the first in this order wins: wireless
                    // keypad, wireless input, wireless output, wired input, then smart device.
                    if (wirelessKeypadViewModel != null)
                        wiredInputModel.UpdateConnectedTEOL(wirelessKeypadViewModel);
                    else if (wirelessInputViewModel != null)
                        wiredInputModel.UpdateConnectedTEOL(wirelessInputViewModel);
                    else if (wirelessOutputViewModel != null)
                        wiredInputModel.UpdateConnectedTEOL(wirelessOutputViewModel);
                    else if (wiredInputViewModel != null)
                        wiredInputModel.UpdateConnectedTEOL(wiredInputViewModel);
                    else
                        wiredInputModel.UpdateConnectedTEOL(smartDevice);
                }
            }

            // The selected wired input is refreshed so its detail view reflects any link that
            // changed.
            if (SelectedItem is WiredInputViewModel)
                SelectedItem.ViewAppearing();
        }

        /// <summary>
        /// Removals skip sorting because the removed item is already gone from the sorted list;
        /// every other change re-sorts and re-links.
        /// </summary>
        private void OnZonesAndDevicesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_suppressSorting) return;

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                UpdateFilteredCollection();
                return;
            }

            OnReorder();
        }

        /// <summary>
        /// Gives each sorted item a new group that also carries the distinct ids of all groups
        /// present, then copies the sorted list as is into a new bound list.
        /// </summary>
        private void UpdateFilteredCollection()
        {
            // Every item in the sorted list must implement IGroupedModel; the casts here would
            // fail otherwise.
            var groupIds = _zonesAndDevicesViewModelsSorted
                .Cast<IGroupedModel>()
                .Select(d => d.Group.GroupId)
                .Distinct();
            for (int i = 0; i < _zonesAndDevicesViewModelsSorted.Count; i++)
            {
                var model = _zonesAndDevicesViewModelsSorted[i] as IGroupedModel;

                model.Group = new ModelGroup(model.Group.GroupId, model.Group.GroupTitle, groupIds);
            }

            ZonesAndDevicesViewModelsSortedAndFiltered =
                new ObservableCollection<BaseViewModel>(_zonesAndDevicesViewModelsSorted);
        }

        /// <summary>
        /// Builds the display order: inputs first, then outputs, then smart tags, then remote
        /// controllers, each block ordered by its OrderKey.
        /// </summary>
        private void CreateSortedCollection()
        {
            IEnumerable<BaseViewModel> sortedOutputCollection;
            IEnumerable<BaseViewModel> sortedInputCollection;

            // With this flag set, wireless outputs are listed with the wired outputs; otherwise
            // they are mixed into the input block by OrderKey, since they occupy input line
            // numbers.
            if (Support.WirelessSirenWithoutZones)
            {
                // OfType<IOrderedViewModel<uint>> drops any matched item that has no uint order
                // key.
                sortedInputCollection = _zonesAndDevicesViewModels
                .Where(e => e is WirelessInputViewModel || e is WirelessKeypadViewModel || e is WiredInputViewModel)
                .OfType<IOrderedViewModel<uint>>()
                .OrderBy(k => k.OrderKey)
                .Cast<BaseViewModel>();

                sortedOutputCollection = _zonesAndDevicesViewModels
                .Where(e => e is WiredOutputViewModel || e is WirelessOutputViewModel)
                .OfType<IOrderedViewModel<uint>>()
                .OrderBy(k => k.OrderKey)
                .Cast<BaseViewModel>();
            }
            else
            {
                sortedOutputCollection = _zonesAndDevicesViewModels
                                .OfType<WiredOutputViewModel>()
                                .OrderBy(k => k.OrderKey)
                                .Cast<BaseViewModel>();

                sortedInputCollection = _zonesAndDevicesViewModels
                    .Where(e => e is WirelessInputViewModel || e is WirelessOutputViewModel ||
                                e is WirelessKeypadViewModel || e is WiredInputViewModel)
                    .OfType<IOrderedViewModel<uint>>()
                    .OrderBy(k => k.OrderKey)
                    .Cast<BaseViewModel>();
            }

            var sortedSmartTagCollection = _zonesAndDevicesViewModels
                .OfType<SmartTagPastilleViewModel>()
                .OrderBy(k => k.OrderKey)
                .Cast<BaseViewModel>();


            var sortedRemoteControllerCollection = _zonesAndDevicesViewModels
                .OfType<RemoteControllerViewModel>()
                .OrderBy(k => k.OrderKey)
                .Cast<BaseViewModel>();

            // The lazy queries are evaluated once here, so the sorted list is a snapshot of the
            // master list at this moment.
            var sorted = new List<BaseViewModel>();

            sorted.AddRange(sortedInputCollection
                .Concat(sortedOutputCollection)
                .Concat(sortedSmartTagCollection)
                .Concat(sortedRemoteControllerCollection));


            _zonesAndDevicesViewModelsSorted = new ObservableCollection<BaseViewModel>(sorted);
        }


        /// <summary>
        /// Removes a multi-selection after one confirmation; per-item dialogs are skipped and the
        /// list is refreshed only once at the end.
        /// </summary>
        public async void RemoveElementsCommand(object elements)
        {
            if (elements == null)
                return;

            // Every element must be a BaseViewModel; an empty selection does nothing.
            var modelsCollection = ((IEnumerable)elements).Cast<BaseViewModel>().ToArray();

            if (modelsCollection.Length != 0)
            {
                var viewModel =
                    DialogAssistant.AskUser(DialogType.RemoveElements, modelsCollection.Length);

                var result = await _navigationService.Navigate<DialogResult>(viewModel,
                    cancellationToken: default(System.Threading.CancellationToken));

                if (result == DialogResult.Cancel)
                    return;

                // Sorting is suppressed while the items are removed one by one, so only the final
                // UpdateFilteredCollection runs.
                _suppressSorting = true;
                var previousSelectedIndex = SelectedIndex;
                foreach (var viewModelToRemove in modelsCollection)
                {
                    // The selection afterwards is based on the bound-list position of the last
                    // element removed, read before that element goes.
                    previousSelectedIndex =
                        ZonesAndDevicesViewModelsSortedAndFiltered.IndexOf(viewModelToRemove);
                    await RemoveSingleElementCommand(viewModelToRemove, false);
                }

                // The message works out which of the removed devices are used in smart rules; the
                // user is asked only if there are any.
                var smartRulesMessage =
                    new SmartRulesRemoveConnectedDevicesMessage(this, modelsCollection, _context);
                if (smartRulesMessage.ZonesWithRules.Any())
                {
                    var dialogViewmodel = DialogAssistant.AskUser(DialogType.SmartRulesRemoveOrDisconnect);
                    var resultFromDialog = await _navigationService.Navigate<DialogResult>(dialogViewmodel,
                        cancellationToken: default(System.Threading.CancellationToken));
                    // Answering No means the devices are only disconnected from the rules rather
                    // than the rules being removed.
                    smartRulesMessage.DisconnectOnly = resultFromDialog == DialogResult.No;
                    _messenger.Publish(smartRulesMessage);
                }

                RemovedItem = true;
                // Suppression is cleared before the refresh; the master-list events raised during
                // the removals did nothing.
                _suppressSorting = false;

                UpdateFilteredCollection();

                if (_zonesAndDevicesViewModels.Count > 0)
                {
                    // If the last position was removed the selection moves back one: with 5 items,
                    // removing the one at index 4 leaves 4 items and selects index 3.
                    if (_zonesAndDevicesViewModels.Count == previousSelectedIndex)
                        previousSelectedIndex -= 1;

                    SelectedIndex = previousSelectedIndex;
                }
                else
                {
                    SelectedIndex = -1;
                    SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Removes one element from the lists and from the context; returns false only when the
        /// user declines the confirmation, which is asked for one item.
        /// </summary>
        public async Task<bool> RemoveSingleElementCommand(BaseViewModel viewModel, bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var viewModelToRemove = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var result = await _navigationService.Navigate<int, bool>(viewModelToRemove, 1,
                    cancellationToken: default(System.Threading.CancellationToken));

                if (!result)
                    return false;
            }

            RemovedItem = true;

            // The element is disposed, then taken out of the sorted list before the master list,
            // so the Remove event's refresh already sees the shorter sorted list.
            viewModel.Dispose();
            _zonesAndDevicesViewModelsSorted.Remove(viewModel);
            _zonesAndDevicesViewModels.Remove(viewModel);

            // The element's observable is removed from the matching context collection; keypads
            // live in the wireless input collection.
            if (viewModel is WirelessInputViewModel wirelessInputModel)
            {
                _context.ObservableDevice.WirelessInputs.Remove(wirelessInputModel.Input);
            }
            else if (viewModel is WirelessKeypadViewModel wirelessKeypadModel)
            {
                _context.ObservableDevice.WirelessInputs.Remove(wirelessKeypadModel.Input);
            }
            else if (viewModel is WirelessOutputViewModel wirelessOutputModel)
            {
                _context.ObservableDevice.WirelessOutputs.Remove(wirelessOutputModel.Output);
            }
            else if (viewModel is WiredInputViewModel wiredInputModel)
            {
                _context.ObservableDevice.WiredInputs.Remove(wiredInputModel.Input);
                // Deleting a tamper input with id under 8 also deletes its wired partner; deleting
                // a partner (id 8 to 15) only clears the base input's link.
                if (wiredInputModel.Input.Mode == InputMode.TEOL)
                {
                    if (wiredInputModel.Input.Id < Constants.AddToTEOLInput)
                    {
                        RemoveConnectedTEOL(wiredInputModel);
                    }
                    else if (wiredInputModel.Input.Id < 16)
                    {
                        var connectedWiredInputModel = wiredInputModel.ConnectedTEOLModel as WiredInputViewModel;
                        connectedWiredInputModel?.UpdateConnectedTEOL(null);
                    }
                }
            }
            else if (viewModel is WiredOutputViewModel wiredOutputModel)
            {
                _context.ObservableDevice.WiredOutputs.Remove(wiredOutputModel.Output);
            }
            else if (viewModel is RemoteControllerViewModel remoteControllerViewModel)
            {
                _context.ObservableDevice.RemoteControllers.Remove(
                    remoteControllerViewModel.RemoteController);
            }
            else if (viewModel is SmartTagPastilleViewModel smartTagPastilleViewModel)
            {
                _context.ObservableDevice.SmartTags.Remove(smartTagPastilleViewModel.SmartTag);
            }

            return true;
        }

        /// <summary>
        /// A line counts as free only if no wireless input, wired input, wireless output device
        /// number or smart device input line uses that id.
        /// </summary>
        private bool IsTEOLBLineAvailable(int id)
        {
            return !_context.ObservableDevice.WirelessInputs.Any(wi => wi.Id == id) &&
                   !_context.ObservableDevice.WiredInputs.Any(wi => wi.Id == id) &&
                   !_context.ObservableDevice.WirelessOutputs.Any(wo =>
                       wo.WirelessDevice.Number == (ulong)id) &&
                   !_context.ObservableDevice.SmartDevices.OfType<ISmartDeviceInput>()
                       .Any(sd => sd.LineIn == id);
        }

        /// <summary>
        /// Deletes the wired partner of a tamper input from the context and both lists and clears
        /// the link; a partner that is not a wired input is left untouched.
        /// </summary>
        private void RemoveConnectedTEOL(WiredInputViewModel wiredInputViewModel)
        {
            // For id 2 the partner is 10; for id 10 it is 2.
            var wiredZoneDiff = wiredInputViewModel.Input.Id < Constants.AddToTEOLInput
                ? Constants.AddToTEOLInput
                : -Constants.AddToTEOLInput;
            var idConnectedTEOL = wiredInputViewModel.Input.Id + wiredZoneDiff;
            var connectedWiredInputModel = _zonesAndDevicesViewModels.OfType<WiredInputViewModel>()
                .FirstOrDefault(wi => wi.Input.Id == idConnectedTEOL);
            if (connectedWiredInputModel != null)
            {
                // The observable leaves the context before the view model leaves the lists, so the
                // refresh triggered by the Remove event sees the device without it.
                _context.ObservableDevice.WiredInputs.Remove(connectedWiredInputModel.Input);
                connectedWiredInputModel.Dispose();
                _zonesAndDevicesViewModelsSorted.Remove(connectedWiredInputModel);
                _zonesAndDevicesViewModels.Remove(connectedWiredInputModel);
                connectedWiredInputModel = null;
                wiredInputViewModel.UpdateConnectedTEOL(null);
            }
        }

        /// <summary>
        /// Opens the add dialog with a validator for wireless serial numbers; the result comes back
        /// as a NewZoneOrDeviceMessage handled by AddZoneOrDevice.
        /// </summary>
        public async void AddZoneOrDeviceCommand()
        {
            var viewModel =
                (AddZoneOrDeviceDialogBaseViewModel)Mvx.IoCProvider.Resolve<IAddZoneOrDeviceDialogViewModel>();

            viewModel.IsCorrectWirelessDeviceType = IsCorrectDeviceType;

            await _navigationService.Navigate(viewModel, _lastDeviceLineType,
                cancellationToken: default(System.Threading.CancellationToken));
        }

        /// <summary>
        /// Turns the add dialog's result into a domain object, wraps it in an observable and adds
        /// it with a context update, then selects it.
        /// </summary>
        private void AddZoneOrDevice(NewZoneOrDeviceMessage message)
        {
            BaseViewModel newViewModel = null;

            var result = message.NewZoneOrDevice;

            if (result is NewWiredInput newWiredInput)
            {
                // Asking for a wired zone of 8 or more whose base zone (number minus 8) exists is
                // turned into switching that base zone into tamper mode; zone 11 with input 3
                // present switches input 3.
                if (newWiredInput.ZoneNumber >= Constants.AddToTEOLInput)
                {
                    var wiredInputModel = _zonesAndDevicesViewModels.OfType<WiredInputViewModel>()
                        .FirstOrDefault(el => el.Input.Id == newWiredInput.ZoneNumber - Constants.AddToTEOLInput);

                    if (wiredInputModel != null)
                    {
                        // InputModeChanged then creates the partner line with the name entered
                        // here, so no element is created on this path.
                        _messenger.Publish(new InputModeChangedMessage(wiredInputModel)
                            {ToMode = InputMode.TEOL, InputElement = wiredInputModel, Name = newWiredInput.Name});
                        return;
                    }
                }

                // A plain wired input is created on the requested zone number; the add is skipped
                // if that id is already used.
                var cpxInput = InputFactory.GetCpxWiredInput((short)newWiredInput.ZoneNumber);
                cpxInput.Name = newWiredInput.Name;
                var inputObservable = new CpxWiredInputObservable(cpxInput);
                newViewModel = AddInitializableElement<WiredInputViewModel, CpxWiredInputObservable>(inputObservable, true);
                _lastDeviceLineType = AddZoneOrDeviceDialogBaseViewModel.DeviceLineType.WiredInput;
            }
            else if (message.NewZoneOrDevice is NewWiredOutput newWiredOutput)
            {
                var cpxOutput = OutputFactory.GetCpxWiredOutput(newWiredOutput.OutputNumber);
                cpxOutput.Name = newWiredOutput.Name;
                var outputObservable = new CpxWiredOutputObservable(_context.CurrentContext, cpxOutput);
                newViewModel = AddInitializableElement<WiredOutputViewModel, CpxWiredOutputObservable>(outputObservable, true);
                _lastDeviceLineType = AddZoneOrDeviceDialogBaseViewModel.DeviceLineType.WiredOutput;
            }
            else if (message.NewZoneOrDevice is NewWirelessDevice newWirelessDevice)
            {
                // The wireless device is built from the entered serial number; an unknown serial
                // yields null and nothing is added.
                var device = _wirelessDeviceService
                    .GetDeviceInstance(newWirelessDevice.SerialNumber);

                if (device == null)
                    return;

                // Wireless inputs, outputs, smart tags and remote controllers all get their device
                // number from the zone number chosen in the dialog.
                if (newWirelessDevice is NewWirelessInput newWirelessInput)
                {
                    device.Number = (uint)newWirelessInput.ZoneNumber;

                    // Keypads are told apart by the device service, and the dialog result is then
                    // expected to be a NewWirelessKeypad.
                    if (_wirelessDeviceService.IsKeypad(device))
                    {
                        var keypad = newWirelessDevice as NewWirelessKeypad;

                        var wirelessKeypad = InputFactory.GetWirelessKeypad(device);
                        wirelessKeypad.Name = newWirelessInput.Name;

                        // A keypad that supports several partitions is enabled in all of them;
                        // otherwise only the chosen partition, if one was assigned, is enabled.
                        if (keypad.SupportMultiPartitions)
                        {
                            for (short i = 0; i < wirelessKeypad.Partitions.Count; i++)
                                wirelessKeypad.Partitions[i] = true;
                        }
                        else
                        {
                            if (keypad.Partition!=WirelessKeypadObservable.UnassignedPartition)
                            {
                                // The dialog's partition is one-based and the flag list
                                // zero-based, so partition 3 sets index 2.
                                short partitionId = (short)(keypad.Partition - 1);
                                wirelessKeypad.Partitions[partitionId] = true;
                            }
                            
                        }
                        
                        var keypadObservable =
                            WirelessInputObservableFactory.GetWirelessKeypadObservable(wirelessKeypad);
                        newViewModel =
                            AddInitializableElement<WirelessKeypadViewModel, WirelessKeypadObservable>(keypadObservable,
                                true);
                        _lastDeviceLineType = AddZoneOrDeviceDialogBaseViewModel.DeviceLineType.Wireless;
                    }
                    else
                    {
                        var input = InputFactory.GetWirelessInput(device);
                        input.Name = newWirelessInput.Name;

                        // LED-capable detectors get LED alarm signalling on, and
                        // Mc30MagneticContact devices get VeryFrequentAlarms on, by default.
                        if (device is IDetectorWithLED)
                            input.SignalAlarmWithLED = true;

                        if (device is Mc30MagneticContact)
                            input.VeryFrequentAlarms = true;

                        var inputObservable = WirelessInputObservableFactory.GetWirelessInputObservable(input);
                        newViewModel = AddInitializableElement<WirelessInputViewModel, WirelessInputObservable>(inputObservable, true);
                        _lastDeviceLineType = AddZoneOrDeviceDialogBaseViewModel.DeviceLineType.Wireless;
                    }
                }
                else if (newWirelessDevice is NewWirelessOutput newWirelessOutput)
                {
                    device.Number = (uint) newWirelessOutput.ZoneNumber;

                    var output = OutputFactory.GetWirelessOutput(device);
                    output.Name = newWirelessOutput.Name;
                    // A wireless output keeps two numbers: the device number (its input line) set
                    // above and the output id from the dialog.
                    output.Id = newWirelessOutput.OutputNumber;
                    var outputObservable = new CpxWirelessOutputObservable(_context.CurrentContext, output);
                    newViewModel =
                        AddInitializableElement<WirelessOutputViewModel, CpxWirelessOutputObservable>(outputObservable, true);
                    _lastDeviceLineType = AddZoneOrDeviceDialogBaseViewModel.DeviceLineType.Wireless;
                }
                else if (newWirelessDevice is NewWirelessSmartTag newSmartTag)
                {
                    device.Number = (uint) newSmartTag.ZoneNumber;
                    var smartTag = SmartTagFactory.GetSmartTag(device);
                    smartTag.User = newSmartTag.User;
                    var smartTagObservable = SmartTagObservableFactory.GetSmartTagObservable(_context.ObservableDevice.Users, smartTag);
                    newViewModel =
                        AddInitializableElement<SmartTagPastilleViewModel, SmartTagObservable>(
                            smartTagObservable,
                            true);
                    _lastDeviceLineType = AddZoneOrDeviceDialogBaseViewModel.DeviceLineType.Wireless;
                }
                else if (newWirelessDevice is NewWirelessRemoteController newRemoteController)
                {
                    device.Number = (uint) newRemoteController.ZoneNumber;
                    var remoteController =
                        RemoteControllerFactory.GetRemoteController(device, _context.ObservableDevice.Type);
                    remoteController.User = newRemoteController.User;
                    var remoteControllerObservable =
                        new RemoteControllerObservable(remoteController, _context.ObservableDevice.Users);
                    newViewModel =
                        AddInitializableElement<RemoteControllerViewModel, RemoteControllerObservable>(
                            remoteControllerObservable, true);
                    _lastDeviceLineType = AddZoneOrDeviceDialogBaseViewModel.DeviceLineType.Wireless;
                }
            }

            // Adding triggers a synchronous re-sort, so the new item is normally already in the
            // bound list; if it is not found, index 1 is selected instead.
            if (newViewModel != null)
            {
                AddedItem = true;
                var index = ZonesAndDevicesViewModelsSortedAndFiltered.IndexOf(newViewModel);
                SelectedIndex = index >= 0 ? index : 1;
            }
        }

        /// <summary>
        /// Runs wireless detection and adds every device found; device errors and unsupported
        /// detection are shown as alert snack bars instead of being thrown.
        /// </summary>
        public async void DetectDeviceCommand()
        {
            try
            {
                // Detection depends on the current connection type; when unsupported the exception
                // is raised and caught below.
                if (!_wirelessDeviceService.WirelessDeviceDetectionSupported(_appConfigurationService.GetConnectionType()))
                {
                    throw new WirelessDeviceDetectionException(Resource.WirelessDeviceDetectionNotSupperted);
                }

                var viewModel = Mvx.IoCProvider.IoCConstruct<DetectWirelessDeviceDialogViewModel>();
                viewModel.IsCorrectWirelessDeviceType = IsCorrectDeviceType;
                // The dialog returns the received frames, or null when cancelled.
                var keeloqFrames =
                    await _navigationService.Navigate<List<KeeloqFrameSBase>>(viewModel,
                        cancellationToken: default(System.Threading.CancellationToken));
                if (keeloqFrames == null)
                    return;

                foreach (var frame in keeloqFrames)
                {
                    // Each frame's serial number and sync values are used to create the device
                    // instance that is then registered.
                    var device = _wirelessDeviceService.GetDeviceInstance(frame.SerialNumber, frame.Sync,
                        frame.ReSync);
                    if (device == null)
                        continue;

                    // The device service decides the kind; a device of none of these kinds is
                    // ignored.
                    if (_wirelessDeviceService.IsInput(device))
                        AddWirelessInput(device);
                    else if (_wirelessDeviceService.IsOutput(device))
                        AddWirelessOutput(device);
                    else if (_wirelessDeviceService.IsSmartTag(device))
                        AddSmartTag(device);
                    else if (_wirelessDeviceService.IsRemoteController(device))
                        AddRemoteController(device);
                }
            }
            catch (WirelessDeviceException e)
            {
                _messenger.Publish(
                    new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(e.Message)));
            }
            catch (WirelessDeviceDetectionException e)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(e.Message)));
            }
        }

        /// <summary>
        /// Validator passed to the add and detect dialogs; checks the device kind, duplicate serial
        /// numbers and whether the current panel type supports the device.
        /// </summary>
        private ValidateDeviceTypeResult IsCorrectDeviceType(WirelessDevice wirelessDevice, bool isSerialComplete)
        {
            // Starts as supported; a null device returns at once with a wrong-type message while
            // DeviceIsSupported stays true.
            var result = new ValidateDeviceTypeResult { DeviceIsSupported = true };

            var isSupportedDevice = true;

            if (wirelessDevice == null)
            {
                result.ErrorMessage = Resource.WrongDeviceType;
                return result;
            }

            if (_wirelessDeviceService.IsInput(wirelessDevice))
            {
                // Duplicates are checked only once the serial number has been entered in full.
                if (isSerialComplete)
                {
                    var correctDeviceCount = _context.ObservableDevice.WirelessInputs.Count(e =>
                        e is WirelessInputObservable m &&
                        m.WirelessDevice.SerialNumber == wirelessDevice.SerialNumber);

                    if (correctDeviceCount > 0)
                    {
                        result.ErrorMessage = Resource.WirelessDeviceWithThisSerialNumberAlreadyExists;
                        result.DeviceAlreadyExists = true;
                    }
                }
            }
            else if (_wirelessDeviceService.IsOutput(wirelessDevice))
            {
                if (isSerialComplete)
                {
                    var correctDeviceCount = _context.ObservableDevice.WirelessOutputs.Count(e =>
                        e is CpxWirelessOutputObservable m &&
                        m.WirelessDevice.SerialNumber == wirelessDevice.SerialNumber);

                    if (correctDeviceCount > 0)
                    {
                        result.ErrorMessage = Resource.WirelessDeviceWithThisSerialNumberAlreadyExists;
                        result.DeviceAlreadyExists = true;
                    }
                }
            }
            else if (_wirelessDeviceService.IsSmartTag(wirelessDevice))
            {
                if (isSerialComplete)
                {
                    var correctDeviceCount = _context.ObservableDevice.SmartTags.Count(e =>
                        e is SmartTagObservable m &&
                        m.WirelessDevice.SerialNumber == wirelessDevice.SerialNumber);

                    if (correctDeviceCount > 0)
                    {
                        result.ErrorMessage = Resource.WirelessDeviceWithThisSerialNumberAlreadyExists;
                        result.DeviceAlreadyExists = true;
                    }
                }
            }
            else if (_wirelessDeviceService.IsRemoteController(wirelessDevice))
            {
                if (isSerialComplete)
                {
                    var correctDeviceCount = _context.ObservableDevice.RemoteControllers.Count(e =>
                        e is RemoteControllerObservable m &&
                        m.WirelessDevice.SerialNumber == wirelessDevice.SerialNumber);

                    if (correctDeviceCount > 0)
                    {
                        result.ErrorMessage = Resource.WirelessDeviceWithThisSerialNumberAlreadyExists;
                        result.DeviceAlreadyExists = true;
                    }
                }
            }
            else
            {
                // An unknown kind skips the panel-type check below, so the wrong-type message
                // stays as the result.
                isSupportedDevice = false;
                result.ErrorMessage = Resource.WrongDeviceType;
            }

            // A known device not listing the current panel type is marked unsupported, and that
            // message overwrites any duplicate message set above.
            if (isSupportedDevice && !wirelessDevice.AvailableDevices.Contains(_context.CurrentContext.Type))
            {
                result.ErrorMessage =
                    string.Format(Resource.DeviceNotSupported, _context.CurrentContext.Type.ToString());
                result.DeviceIsSupported = false;
            }

            return result;
        }

        /// <summary>
        /// Disposes every child and replaces the master list; the sorted and bound lists keep their
        /// old contents until the next refresh.
        /// </summary>
        private void Clear()
        {
            foreach (var viewModel in _zonesAndDevicesViewModels)
            {
                viewModel.Dispose();
            }

            CreateObservableCollections();
            SelectedItem = null;
        }

        /// <summary>
        /// Rebuilds the screen from a newly loaded configuration; the elements already exist in the
        /// context, so they are added without context updates.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            // Suppressed so that loading many elements does not re-sort after each one.
            _suppressSorting = true;
            Clear();

            var observableDevice = _context.ObservableDevice;
            // Assigned before any sorting, because CreateSortedCollection reads these flags.
            Support = _context.CurrentContext.Properties.Support;

            // Keypads are tested before generic wireless inputs so that they get keypad view
            // models.
            foreach (var input in observableDevice.WirelessInputs)
            {
                if (input is WirelessKeypadObservable wirelessKeypad)
                    AddInitializableElement<WirelessKeypadViewModel, WirelessKeypadObservable>(wirelessKeypad);
                else if (input is WirelessInputObservable wirelessInput)
                    AddInitializableElement<WirelessInputViewModel, WirelessInputObservable>(wirelessInput);
            }

            foreach (var output in observableDevice.WirelessOutputs.Cast<CpxWirelessOutputObservable>())
                AddInitializableElement<WirelessOutputViewModel, CpxWirelessOutputObservable>(output);

            foreach (var smartTag in observableDevice.SmartTags.Cast<SmartTagObservable>())
                AddInitializableElement<SmartTagPastilleViewModel, SmartTagObservable>(smartTag);

            foreach (var remoteController in observableDevice.RemoteControllers
                .Cast<RemoteControllerObservable>())
                AddInitializableElement<RemoteControllerViewModel, RemoteControllerObservable>(remoteController);

            foreach (var input in observableDevice.WiredInputs.Cast<CpxWiredInputObservable>())
                AddInitializableElement<WiredInputViewModel, CpxWiredInputObservable>(input);

            foreach (var output in observableDevice.WiredOutputs.Cast<CpxWiredOutputObservable>())
                AddInitializableElement<WiredOutputViewModel, CpxWiredOutputObservable>(output);

            _suppressSorting = false;
            // One Reset event now builds the sorted and bound lists and the tamper links for
            // everything loaded.
            OnZonesAndDevicesChanged(this,
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            // Selection is cleared so that ViewAppearing picks the default item of the new list.
            SelectedIndex = -1;
            SelectedItem = null;
            ViewAppearing();
        }

        /// <summary>
        /// Registers a detected wireless output: its device number takes the next free wireless
        /// line and its output id the first empty output slot.
        /// </summary>
        private void AddWirelessOutput(WirelessDevice wirelessDevice)
        {
            try
            {
                // Outputs draw their device number from the same pool of wireless line ids as
                // inputs.
                wirelessDevice.Number = _inputService.GetAvailableWirelessLineId();
                var output = OutputFactory.GetWirelessOutput(wirelessDevice);
                var outputIndex = _wirelessDeviceService.GetOutputFirstEmptyLineNumber();
                output.Id = outputIndex;
                var outputObservable = new CpxWirelessOutputObservable(_context.CurrentContext, output);
                AddInitializableElement<WirelessOutputViewModel, CpxWirelessOutputObservable>(outputObservable, true);
            }
            catch (WirelessDeviceException e)
            {
                _messenger.Publish(
                    new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(e.Message)));
            }
            catch (MissingFieldException e)
            {
                _messenger.Publish(
                    new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(e.Message)));
            }
        }

        /// <summary>
        /// Registers a detected wireless input or keypad on the next free wireless line; device
        /// errors become alert snack bars.
        /// </summary>
        private void AddWirelessInput(WirelessDevice wirelessDevice)
        {
            try
            {
                var wirelessLineId = _inputService.GetAvailableWirelessLineId();
                wirelessDevice.Number = wirelessLineId;

                if (_wirelessDeviceService.IsKeypad(wirelessDevice))
                {
                    var keypad =
                        WirelessInputObservableFactory.GetWirelessKeypadObservable(
                            InputFactory.GetWirelessKeypad(wirelessDevice));

                    var dataContext = _context.CpxObservableDevice;

                    // Partitions already taken are gathered only from keypads whose partitions are
                    // all assigned; a keypad with an unassigned entry contributes none.
                    var usedPartitions = dataContext
                        .WirelessInputs
                        .OfType<WirelessKeypadObservable>()
                        .Where(
                            k => k.UsedPartitions.All(p =>
                                p != WirelessKeypadObservable.UnassignedPartition))
                        .SelectMany(k => k.UsedPartitions);

                    var defaultPartitions = dataContext.Partitions
                        .Where(p => p.IsDefault)
                        .Select(p => p.Id);

                    // A new keypad gets the first default partition not yet taken: with defaults
                    // {1, 2} and one keypad on 1, it gets 2; if all are taken it gets none.
                    var availablePartitions = defaultPartitions.Except(usedPartitions);

                    if (availablePartitions.Any())
                        keypad.Partitions.Add(availablePartitions.First(), true);

                    AddInitializableElement<WirelessKeypadViewModel, WirelessKeypadObservable>(keypad, true);
                }
                else
                {
                    // Same defaults as a wireless input added through the dialog: LED signalling
                    // for LED detectors and VeryFrequentAlarms for Mc30 contacts.
                    var input = InputFactory.GetWirelessInput(wirelessDevice);
                    if (wirelessDevice is IDetectorWithLED)
                        input.SignalAlarmWithLED = true;
                    if (wirelessDevice is Mc30MagneticContact)
                        input.VeryFrequentAlarms = true;
                    var inputObservable = WirelessInputObservableFactory.GetWirelessInputObservable(input);
                    AddInitializableElement<WirelessInputViewModel, WirelessInputObservable>(inputObservable, true);
                }
            }
            catch (WirelessDeviceException e)
            {
                _messenger.Publish(
                    new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(e.Message)));
            }
        }

        /// <summary>
        /// Registers a detected smart tag at the first index the smart tag service returns; a
        /// MissingFieldException raised while building it is shown as an alert.
        /// </summary>
        private void AddSmartTag(WirelessDevice wirelessDevice)
        {
            try
            {
                wirelessDevice.Number = _smartTagService.GetFirstIndex();
                var smartTag = SmartTagFactory.GetSmartTag(_context.ObservableDevice.Users, wirelessDevice);
                var smartTagObservable =
                    SmartTagObservableFactory.GetSmartTagObservable(_context.ObservableDevice.Users, smartTag);
                AddInitializableElement<SmartTagPastilleViewModel, SmartTagObservable>(smartTagObservable, true);
            }
            catch (MissingFieldException e)
            {
                _messenger.Publish(
                    new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(e.Message)));
            }
        }

        /// <summary>
        /// Registers a detected remote controller at the first index the remote controller service
        /// returns, built for the current panel type.
        /// </summary>
        private void AddRemoteController(WirelessDevice wirelessDevice)
        {
            try
            {
                wirelessDevice.Number = _remoteControllerService.GetFirstIndex();
                var remoteControllerObservable =
                    new RemoteControllerObservable(
                        RemoteControllerFactory.GetRemoteController(wirelessDevice, _context.ObservableDevice.Type),
                        _context.ObservableDevice.Users);
                AddInitializableElement<RemoteControllerViewModel, RemoteControllerObservable>(
                    remoteControllerObservable, true);
            }
            catch (MissingFieldException e)
            {
                _messenger.Publish(
                    new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(e.Message)));
            }
        }

        /// <summary>
        /// Reports whether the context collection for the element's kind already holds an element
        /// with the same id; unknown kinds report false.
        /// </summary>
        private bool CheckIfIdUsed(object element)
        {
            if (element is WirelessInputObservable wirelessInput)
            {
                return _context.ObservableDevice.WirelessInputs.Any(e => e.Id == wirelessInput.Id);
            }

            if (element is CpxWirelessOutputObservable wirelessOutput)
            {
                return _context.ObservableDevice.WirelessOutputs.Any(e => e.Id == wirelessOutput.Id);
            }

            if (element is RemoteControllerObservable remoteController)
            {
                return _context.ObservableDevice.RemoteControllers.Any(e => e.Id == remoteController.Id);
            }

            if (element is SmartTagObservable smartTag)
            {
                return _context.ObservableDevice.SmartTags.Any(e => e.Id == smartTag.Id);
            }

            if (element is CpxWiredInputObservable inputObservable)
            {
                return _context.ObservableDevice.WiredInputs.Any(e => e.Id == inputObservable.Id);
            }

            if (element is CpxWiredOutputObservable outputObservable)
            {
                return _context.ObservableDevice.WiredOutputs.Any(e => e.Id == outputObservable.Id);
            }

            return false;
        }

        /// <summary>
        /// Central add path: optionally registers the observable in the context, creates and
        /// initializes its view model and adds it to the master list; returns null when the id is
        /// already used.
        /// </summary>
        private BaseViewModel AddInitializableElement<TViewModel, TObservable>(TObservable element,
            bool updateContext = false)
            where TViewModel : class, IInitializableViewModel<TObservable>, IOrderedViewModel where TObservable : class
        {
            // The duplicate-id check is made only for new elements; elements loaded from the
            // configuration are already in the context.
            if (updateContext && CheckIfIdUsed(element))
                return null;

            // The view model is created through the IoC container so that its own dependencies are
            // injected before Initialize receives the observable.
            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            viewModel.Initialize(element);

            if (updateContext)
            {
                if (element is WirelessInputObservable wirelessInput)
                    _context.ObservableDevice.WirelessInputs.Add(wirelessInput);
                else if (element is CpxWirelessOutputObservable wirelessOutput)
                    _context.ObservableDevice.WirelessOutputs.Add(wirelessOutput);
                else if (element is RemoteControllerObservable remoteController)
                    _context.ObservableDevice.RemoteControllers.Add(remoteController);
                else if (element is SmartTagObservable smartTag)
                    _context.ObservableDevice.SmartTags.Add(smartTag);
                else if (element is CpxWiredInputObservable inputObservable)
                    _context.ObservableDevice.WiredInputs.Add(inputObservable);
                else if (element is CpxWiredOutputObservable outputObservable)
                    _context.ObservableDevice.WiredOutputs.Add(outputObservable);
            }

            // Subscribed before adding, so that later order-key changes in the child re-sort the
            // list.
            viewModel.Reorder += OnReorder;
            // This Add raises CollectionChanged, which re-sorts and re-links unless sorting is
            // suppressed.
            _zonesAndDevicesViewModels.Add(viewModel as BaseViewModel);

            return viewModel as BaseViewModel;
        }

        /// <summary>
        /// Maps a domain object chosen elsewhere to its view model in the bound list by reference
        /// and selects it; unknown objects or items not shown change nothing.
        /// </summary>
        public void SelectListItem(object item)
        {
            BaseViewModel objectToSelect = null;

            if (item is WirelessInputObservable wirelessInput)
            {
                objectToSelect = _zonesAndDevicesViewModelsSortedAndFiltered
                    .OfType<WirelessInputViewModel>()
                    .FirstOrDefault(wi => wi.Input == wirelessInput);

                // Keypads share the wireless input observable type, so a wireless input not found
                // among input view models is searched among keypad view models.
                if (objectToSelect == null)
                    objectToSelect = _zonesAndDevicesViewModelsSortedAndFiltered
                        .OfType<WirelessKeypadViewModel>()
                        .FirstOrDefault(wi => wi.Input == wirelessInput);
            }
            else if (item is CpxWiredInputObservable wiredInput)
            {
                objectToSelect = _zonesAndDevicesViewModelsSortedAndFiltered
                    .OfType<WiredInputViewModel>()
                    .FirstOrDefault(wi => wi.Input == wiredInput);
            }
            else if (item is CpxWirelessOutputObservable wirelessOutput)
            {
                objectToSelect = _zonesAndDevicesViewModelsSortedAndFiltered
                    .OfType<WirelessOutputViewModel>()
                    .FirstOrDefault(wo => wo.Output == wirelessOutput);
            }
            else if (item is CpxWiredOutputObservable output)
            {
                objectToSelect = _zonesAndDevicesViewModelsSortedAndFiltered
                    .OfType<WiredOutputViewModel>()
                    .FirstOrDefault(wo => wo.Output == output);
            }
            else if (item is SmartTagObservable smartTag)
            {
                objectToSelect = _zonesAndDevicesViewModelsSortedAndFiltered
                    .OfType<SmartTagPastilleViewModel>()
                    .FirstOrDefault(st => st.SmartTag == smartTag);
            }
            else if (item is RemoteControllerObservable remote)
            {
                objectToSelect = _zonesAndDevicesViewModelsSortedAndFiltered
                    .OfType<RemoteControllerViewModel>()
                    .FirstOrDefault(rc => rc.RemoteController == remote);
            }

            if (objectToSelect != null)
                ChangeSelectedItem(objectToSelect);
        }

        #endregion

        /// <summary>
        /// Updates context of connected collections.
        /// </summary>
        /// <param name="device">Device to update</param>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            // Rebuilds the device's element collections from the child view models, then resets in
            // the memory map every input, output and remote controller slot that no element uses.
            var observableDevice = _context.ObservableDevice;

            // The collections are emptied first because each child writes its own element back
            // into the device in the loop below.
            if (device is ICpxDevice cpxDevice)
            {
                cpxDevice.WirelessInputs.Clear();
                cpxDevice.WirelessOutputs.Clear();
                cpxDevice.SmartTags.Clear();
                cpxDevice.RemoteControllers.Clear();
            }

            device?.WiredInputs.Clear();
            device?.WiredOutputs.Clear();

            foreach (var viewModel in _zonesAndDevicesViewModels.OfType<IContextUpdater>())
                viewModel.UpdateContext(device);

            // Input ids run over wired and then wireless lines; with 8 wired and 32 wireless
            // lines, ids 0 to 39 are checked.
            for (short id = 0; id < (device.Counts.WiredInputs + device.Counts.WirelessInputs); id++)
            {
                if (!_zonesAndDevicesViewModels.Any(e =>
                    e is WirelessInputViewModel m && m.Input.Id == id))
                {
                    if (!_zonesAndDevicesViewModels.Any(e =>
                        e is WiredInputViewModel m && m.Input.Id == id))
                    {
                        
                        // A line held by a wireless output is kept only when the panel supports
                        // wireless sirens with zones; otherwise such a line is reset too.
                        if (!_zonesAndDevicesViewModels.Any(e =>
                            e is WirelessOutputViewModel wo && wo.Output.WirelessDevice.Number == id) 
                            || !device.Properties.Support.WirelessSirenWithZones)
                        {
                            // A keypad or a smart device input on the line also keeps it from
                            // being reset.
                            if (!_zonesAndDevicesViewModels.Any(e =>
                                    e is WirelessKeypadViewModel m && m.Input.Id == id) &&
                                !_context.ObservableDevice.SmartDevices.OfType<ISmartDeviceInput>().Any(e => e.LineIn == id))

                            {
                                // Sensitivity is reset only for wired lines; with 8 wired lines,
                                // id 5 is reset and id 20 is not.
                                if (id < device.Counts.WiredInputs)
                                {
                                    _memoryMapService
                                        .SetParam<CpxInputSensitivity>(device.Config, 0, id);
                                }

                                _memoryMapService
                                    .SetParam<CpxInputDelay>(device.Config, 0, id);
                                _memoryMapService
                                    .SetParam<CpxInputOptions>(device.Config, 0, id);
                                // Wired lines get mode 0 and wireless lines mode 64.
                                _memoryMapService
                                    .SetParam<CpxInputMode>(device.Config,
                                        id < device.Counts.WiredInputs ? (byte) 0 : (byte) 64, id);
                                _memoryMapService
                                    .SetParam<CpxInputResponseType>(device.Config, 0, id);
                                
                                _memoryMapService
                                    .SetParam<CpxInputInterlockingDisruptions>(device.Config, 0, id);
                                _memoryMapService
                                    .SetParam<CpxInputName>(device.Config, "", id);

                                // After all fields are zeroed, the options are read back, marked
                                // disabled and written again.
                                var disableParam = _memoryMapService.GetParam<CpxInputOptions>(device.Config, id);
                                disableParam.IsDisabled = true;
                                _memoryMapService.SetParam(device.Config, disableParam);
                            }
                        }
                    }
                }
            }

            // Wireless output slots are matched by output id, not by device number.
            for (short id = 0; id < device.Counts.WirelessOutputs; id++)
            {
                if (!_zonesAndDevicesViewModels.Any(e =>
                    e is WirelessOutputViewModel m && m.Output.Id == id))
                {
                    _memoryMapService
                        .SetParam<CpxWirelessOutputOptions>(device.Config, 0, id);
                    _memoryMapService
                        .SetParam<CpxWirelessOutputDuration>(device.Config, 0, id);
                    _memoryMapService
                        .SetParam<CpxWirelessOutputType>(device.Config, 0, id);
                    _memoryMapService
                        .SetParam<CpxWirelessOutputName>(device.Config, "", id);
                    
                    // The options of the zeroed slot are read back and written again as one
                    // parameter.
                    var disableParam = _memoryMapService.GetParam<CpxWirelessOutputOptions>(device.Config, id);
                    _memoryMapService
                        .SetParam(device.Config, disableParam);
                }
            }

            // Wired output slots with no view model are zeroed, unnamed and marked disabled, as
            // for inputs.
            for (short id = 0; id < device.Counts.WiredOutputs; id++)
            {
                if (!_zonesAndDevicesViewModels.Any(e =>
                    e is WiredOutputViewModel m && m.Output.Id == id))
                {
                    _memoryMapService
                        .SetParam<CpxOutputOptions>(device.Config, 0, id);
                    _memoryMapService
                        .SetParam<CpxOutputDuration>(device.Config, 0, id);
                    _memoryMapService
                        .SetParam<CpxOutputType>(device.Config, 0, id);
                    _memoryMapService
                        .SetParam<CpxOutputName>(device.Config, "", id);

                    var disableParam = _memoryMapService.GetParam<CpxOutputOptions>(device.Config, id);
                    disableParam.IsDisabled = true;
                    _memoryMapService.SetParam(device.Config, disableParam);
                }
            }

            // Slot count comes from the context's device while parameters are written to the
            // device passed in.
            var remoteControllersCount = observableDevice.Counts.RemoteControllers;
            var wasAssigned = new Dictionary<uint, bool>(remoteControllersCount);
            for (uint id = 0; id < remoteControllersCount; id++)
            {
                wasAssigned[id] = false;
            }

            // Every controller in the context marks its slot as used.
            foreach (var remoteController in observableDevice.RemoteControllers)
            {
                wasAssigned[remoteController.Id] = true;
            }

            for (uint id = 0; id < remoteControllersCount; id++)
            {
                if (!wasAssigned[id])
                {
                    var remoteControllerUserNumberParam =
                        _memoryMapService.GetParam<CpxRemoteControllerUserNumber>(device.Config, (int) id);
                    remoteControllerUserNumberParam.Value = RemoteControllerFactory.NotAssigned;
                    _memoryMapService.SetParam(device.Config, remoteControllerUserNumberParam);

                    var remoteControllerButtonsParam =
                        _memoryMapService.GetParam<CpxRemoteControllerButtons>(device.Config, (int) id);
                    // Free controller slots get no user and the default button layout: buttons 0
                    // to 3 are Arm, Disarm, SilentAlarm and Alarm.
                    remoteControllerButtonsParam.SetValue(0, (byte) ButtonFunction.Arm.Value);
                    remoteControllerButtonsParam.SetValue(1, (byte) ButtonFunction.Disarm.Value);
                    remoteControllerButtonsParam.SetValue(2, (byte) ButtonFunction.SilentAlarm.Value);
                    remoteControllerButtonsParam.SetValue(3, (byte) ButtonFunction.Alarm.Value);
                    _memoryMapService.SetParam(device.Config, remoteControllerButtonsParam);
                }
            }

            _logger.Info($"{this} updated context");
        }
    }
}
