/*
 * Backs the partitions list screen by keeping partition view models in step with the partitions of
 * the observable device in the data context. A new-configuration message rebuilds everything: view
 * models go into an unsorted base collection, and the bound list is rebuilt from it sorted by
 * partition Id. Add and remove commands change the base collection, the bound list and the
 * device's partition collection together, then publish a partitions-changed message and refresh
 * each partition's info. When the configuration is written back, UpdateContext marks every slot
 * without a view model as empty and disabled in the memory map, then lets each view model write
 * its own data.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using MvvmCross;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.Services;
using Application.Core.Resources;
using Application.Core.DataContext;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.MvvmApp.Messages;
using Application.Core.Factories;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.Partitions;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages.SmartHome;
using Application.Core.MvvmApp.Utils;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using Application.Core.MvvmApp.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class PartitionsViewModel : BaseViewModel, IAddRemoveModel, IListItemSelector, IContextUpdater
    {
        #region Statements

        public bool AddedItem { get; set; }

        public bool RemovedItem { get; set; }

        public int SavedIndex { get; set; }

        public bool IsMultiList { get; set; }

        /// <summary>
        /// Selection state kept separately from the list: the index is a position in
        /// PartitionViewModels, and -1 means nothing is selected.
        /// </summary>
        private PartitionViewModel _selectedPartition;
        private int _selectedIndexPartition;
        /// <summary>
        /// Unsorted collection that gets every add and remove; only this collection's
        /// CollectionChanged is handled, and HeaderText counts it.
        /// </summary>
        private ObservableCollection<PartitionViewModel> _partitionViewModelsBase;
        /// <summary>
        /// Sorted copy shown by the view, replaced as a whole by UpdateSortedCollection whenever
        /// the order may change.
        /// </summary>
        private ObservableCollection<PartitionViewModel> _partitionViewModels;

        private readonly IMemoryMapService _memoryMapService;
        private readonly IPartitionService _partitionService;
        private readonly IDataContext _context;

        #endregion

        #region Public Properties

        public override string Title => Resource.Partitions;

        public PartitionViewModel SelectedPartition
        {
            get { return _selectedPartition; }
            set { SetProperty(ref _selectedPartition, value); }
        }

        public int SelectedIndexPartition
        {
            get { return _selectedIndexPartition; }
            // Every assignment is also copied into SavedIndex, including the -1 set when the list
            // empties.
            set { SavedIndex = value; SetProperty(ref _selectedIndexPartition, value); }
        }

        public ObservableCollection<PartitionViewModel> PartitionViewModels
        {
            get { return _partitionViewModels; }
            set { SetProperty(ref _partitionViewModels, value); }
        }

        #endregion

        #region Constructor

        public PartitionsViewModel(IMemoryMapService memoryMapService,
                                   IPartitionService partitionService,
                                   IDataContext context)
        {
            _memoryMapService = memoryMapService;
            _partitionService = partitionService;
            _context = context;

            // Set through the field so that SavedIndex is not touched during construction.
            _selectedIndexPartition = -1;

            CreateObservableCollections();

            // Strong references keep these handlers alive however the view model is referenced;
            // the tokens are kept in _subscriptionTokens.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<RemovePartitionMessage>(RemovePartition, MvxReference.Strong));
        }

        /// <summary>
        /// Handles a removal requested from elsewhere; RemovedAction runs only if the user confirms
        /// the dialog in RemoveCommand.
        /// </summary>
        private async void RemovePartition(RemovePartitionMessage message)
        {
            // SingleOrDefault throws if more than one view model holds an equal partition.
            var viewModel = PartitionViewModels.SingleOrDefault(e => e.Partition.Equals(message.Partition));

            if (await RemoveCommand(viewModel))
            {
                message.RemovedAction();
            }
        }

        /// <summary>
        /// Ignores anything that is not a PartitionViewModel; otherwise selects it by its position
        /// in the sorted list and opens it.
        /// </summary>
        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
            PartitionViewModel itemViewModel;

            if ((itemViewModel = viewModel as PartitionViewModel) != null)
            {
                var index = PartitionViewModels.IndexOf(itemViewModel);
                SelectedIndexPartition = index;
                SetContentCommand(viewModel);
            }
        }

        #endregion

        #region Private Methods

        private void Search(SearchMessage message)
        {
            // Collects every partition's matches under a single group headed by the screen title,
            // then adds that group to the message.
            var searchGroup = new SearchedElementsGroup
            {
                Header = Title
            };

            foreach (var item in _partitionViewModels)
            {
                item.Search(this, message, searchGroup);
            }

            message.SearchElementsGroups.Add(searchGroup);
        }

        #endregion

        #region Observable Collections

        private void CreateObservableCollections()
        {
            // A new base collection needs its handler attached again, since Clear calls this
            // method to drop all items.
            _partitionViewModelsBase = new ObservableCollection<PartitionViewModel>();
            _partitionViewModelsBase.CollectionChanged += PartitionViewModels_CollectionChanged;

            PartitionViewModels = new ObservableCollection<PartitionViewModel>();
        }

        private void PartitionViewModels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Both notifications are needed because the bound list and the header count depend on
            // the base collection.
            RaisePropertyChanged(() => PartitionViewModels);
            RaisePropertyChanged(() => HeaderText);
        }

        #endregion

        #region ViewModels Commands

        /// <summary>
        /// Accepts either one view model or a multi-selection list; only one view model is ever
        /// opened, and a selection of several or of none clears SelectedPartition.
        /// </summary>
        public async void SetContentCommand(object items)
        {
            if (items == null)
            {
                return;
            }

            if (items is PartitionViewModel)
            {
                var vm = (PartitionViewModel)items;
                SelectedIndexPartition = PartitionViewModels.IndexOf(vm);
                SelectedPartition = vm;
                vm.ViewAppearing();
                await _navigationService.Navigate(vm);
            }
            else
            {
                var models = ((System.Collections.IList)items).Cast<BaseViewModel>();

                if (models.Any())
                {
                    if (models.Count() > 1)
                    {
                        SelectedPartition = null;
                    }
                    else
                    {
                        models.ElementAt(0).ViewAppearing();
                        await _navigationService.Navigate(models.ElementAt(0));
                    }
                }
                else
                {
                    SelectedPartition = null;
                }
            }
        }

        /// <summary>
        /// Selects and opens the first partition when the list has items but nothing is selected,
        /// and always refreshes every partition's info.
        /// </summary>
        public override void ViewAppearing()
        {
            RemovedItem = true;

            if (PartitionViewModels.Count > 0 && SelectedIndexPartition == -1)
            {
                SelectedIndexPartition = 0;
                SelectedPartition = PartitionViewModels[0];
                SelectedPartition?.ViewAppearing();
            }

            UpdatePartitionInfo();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            foreach (var item in PartitionViewModels)
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Replaces the bound collection rather than sorting it in place, so the view gets a single
        /// property change for the new order.
        /// </summary>
        private void UpdateSortedCollection()
        {
            var sortedCollection = _partitionViewModelsBase.OrderBy(p => p.Partition.Id);
            var tempCollection = new ObservableCollection<PartitionViewModel>();

            foreach (var item in sortedCollection)
            {
                tempCollection.Add(item);
            }

            PartitionViewModels = new ObservableCollection<PartitionViewModel>(tempCollection);
        }

        /// <summary>
        /// Shows how many partitions exist against the device's maximum, e.g. 3 of 8 gives the
        /// suffix "3/8".
        /// </summary>
        public string HeaderText => $"{Resource.Partitions}  {_partitionViewModelsBase.Count}/{_context.ObservableDevice.Counts.Partitions}";

        public void AddPartitionCommand()
        {
            try
            {
                // The partition service chooses the new partition's index; a MissingFieldException
                // from this block is shown to the user as an alert snack bar, and nothing further
                // in the block runs.
                var index = _partitionService.GetFirstIndex();
                var partitionObservable = new CpxPartitionObservable((ICpxPartition)PartitionFactory.GetPartition(index));

                var vm = Mvx.IoCProvider.IoCConstruct<PartitionViewModel>();
                vm.Initialize(partitionObservable);
                vm.PartitionNumberUpdated += OnPartitionNumberUpdated;
                // The partition goes into the device model and the base collection before sorting,
                // so the new view model shows up in the rebuilt sorted list.
                _context.ObservableDevice.Partitions.Add(partitionObservable);
                _partitionViewModelsBase.Add(vm);

                UpdateSortedCollection();

                _messenger.Publish(new PartitionsChangedMessage(this));

                AddedItem = true;
                SelectedIndexPartition = index;
            }
            catch (MissingFieldException ex)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(ex.Message)));
            }

            // Runs whether or not the add succeeded.
            UpdatePartitionInfo();
        }

        /// <summary>
        /// Disposes the current view models, starts empty collections and resets the selection;
        /// Initialize calls this before loading a new configuration.
        /// </summary>
        public void Clear()
        {
            foreach (var item in PartitionViewModels)
            {
                item.Dispose();
            }

            CreateObservableCollections();

            SelectedIndexPartition = -1;
            SelectedPartition = null;
        }

        /// <summary>
        /// Removes one partition from the bound list, the base collection and the device, after
        /// asking first unless showRemoveDialog is false; returns false only when the user
        /// declines.
        /// </summary>
        public async Task<bool> RemoveCommand(PartitionViewModel partitionViewModel, bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var dialog = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();

                if (!await _navigationService.Navigate<int, bool>(dialog, 1))
                {
                    return false;
                }
            }

            // The position is read before removal so that the selection can stay at the same slot.
            var index = PartitionViewModels.IndexOf(partitionViewModel);

            // Connected devices are detached before the view model is disposed.
            partitionViewModel.RemoveDevices(partitionViewModel.ConnectedDevicesViewModels.ToArray());
            partitionViewModel.Dispose();
            PartitionViewModels.Remove(partitionViewModel);
            _partitionViewModelsBase.Remove(partitionViewModel);
            _context.ObservableDevice.Partitions.Remove(partitionViewModel.Partition);

            // Keeps the selection at the same position, moving back one only when the last item
            // was removed: with 3 items, removing position 2 leaves Count 2, so position 1 is
            // selected, while removing position 0 selects the item that moved into position 0.
            if (PartitionViewModels.Count > 0)
            {
                if (PartitionViewModels.Count == index)
                {
                    index--;
                }

                SelectedIndexPartition = index;
            }
            else
            {
                SelectedIndexPartition = -1;
                SelectedPartition = null;
            }

            if (SelectedIndexPartition >= 0)
            {
                SelectedPartition = PartitionViewModels.ElementAt(SelectedIndexPartition);
            }

            return true;
        }

        /// <summary>
        /// Bulk removal asks once for the whole set, then removes each item without a further
        /// dialog.
        /// </summary>
        public async void RemovePartitionsCommand(object elements)
        {
            var modelsCollection = ((System.Collections.IEnumerable)elements).Cast<PartitionViewModel>().ToArray();

            if (modelsCollection.Length > 0)
            {
                var dialog = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();

                if (!await _navigationService.Navigate<int, bool>(dialog, modelsCollection.Length))
                {
                    return;
                }

                foreach (var item in modelsCollection)
                {
                    await RemoveCommand(item, false);
                }

                // Built from the removed view models; when zones with smart rules are found the
                // user is asked, and the message is published unless the answer is Yes.
                var smartRulesMessage = new SmartRulesRemoveConnectedDevicesMessage(this, modelsCollection, _context);

                if (smartRulesMessage.ZonesWithRules.Any())
                {
                    var result = await _navigationService.Navigate<DialogResult>(DialogAssistant.AskUser(DialogType.Remove, this));

                    if (result != DialogResult.Yes)
                    {
                        _messenger.Publish(smartRulesMessage);
                    }
                }

                RemovedItem = true;
                _messenger.Publish(new PartitionsChangedMessage(this));
            }

            UpdatePartitionInfo();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Rebuilds the screen from the device partitions in the data context; ViewAppearing then
        /// selects the first sorted partition.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            Clear();

            // Every partition in the device collection must be a CpxPartitionObservable, or the
            // foreach cast throws.
            foreach (CpxPartitionObservable partitionObservable in _context.ObservableDevice.Partitions)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<PartitionViewModel>();
                vm.Initialize(partitionObservable);
                vm.PartitionNumberUpdated += OnPartitionNumberUpdated;
                _partitionViewModelsBase.Add(vm);
            }

            UpdateSortedCollection();
            ViewAppearing();
            _messenger.Publish(new PartitionsChangedMessage(this));
        }

        /// <summary>
        /// A changed partition number can move the item in the sort order, so the current selection
        /// is remembered, the list is re-sorted and the same view model is selected again at its
        /// new position.
        /// </summary>
        private void OnPartitionNumberUpdated()
        {
            var selectedPartition = SelectedPartition;

            if (selectedPartition != null)
            {
                SelectedIndexPartition = 0;
                SelectedPartition = null;
            }

            // Does nothing when no partition was selected, because SetContentCommand returns on
            // null.
            SetContentCommand(selectedPartition);
            UpdateSortedCollection();
            ChangeSelectedItem(selectedPartition);
            UpdatePartitionInfo();
        }

        /// <summary>
        /// For each partition builds a flag list covering Ids 0 to the highest Id with only its own
        /// Id set, e.g. Ids 0, 2 and 5 give item 2 six flags with only index 2 true, and turns that
        /// into its PartitionInfo.
        /// </summary>
        private void UpdatePartitionInfo()
        {
            if(!PartitionViewModels.Any())
            {
                return;
            }

            var maxPartition = (int) PartitionViewModels.Max(p => p.Partition.Id);

            foreach (var item in PartitionViewModels)
            {
                var assignedPartitions = Enumerable.Repeat(false, maxPartition + 1).ToList();

                if (item.Partition.Id >= 0 && item.Partition.Id < assignedPartitions.Count)
                {
                    assignedPartitions[item.Partition.Id] = true;
                }

                item.Partition.PartitionInfo = PartitionHelper.CreatePartitionInfo(assignedPartitions);
                item.ViewAppearing();
            }
        }

        #endregion

        #region Choose List Item

        public void SelectListItem(object item)
        {
            BaseViewModel viewModel = null;
            var partition = item as CpxPartitionObservable;

            if (partition != null)
            {
                viewModel = PartitionViewModels.FirstOrDefault(p => p.Partition == partition);
            }

            if (viewModel != null)
            {
                ChangeSelectedItem(viewModel);
            }
        }

        #endregion

        #region IContextUpdater

        /// <summary>
        /// Only CPX devices are handled; for any other device the method returns without changes.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!(device is ICpxDevice deviceGcm))
            {
                return;
            }

            // The device's partition list is emptied before each view model writes its own
            // partition into the device.
            deviceGcm?.Partitions.Clear();

            // Every partition slot the device supports that has no view model with that Id has its
            // options, exit time, alarm time and name zeroed, then its options are read back so
            // that only the disable flag is set.
            for (short i = 0; i < device.Counts.Partitions; i++)
            {
                if (PartitionViewModels.Count(e => e.Partition.Id == i) <= 0)
                {
                    _memoryMapService.SetParam<CpxPartitionOptions>(device.Config, 0, i);
                    _memoryMapService.SetParam<CpxPartitionTimeForExit>(device.Config, 0, i);
                    _memoryMapService.SetParam<CpxPartitionAlarmTime>(device.Config, 0, i);
                    _memoryMapService.SetParam<CpxPartitionName>(device.Config, "", i);

                    var options = _memoryMapService.GetParam<CpxPartitionOptions>(device.Config, i);
                    options.IsDisable = true;
                    _memoryMapService.SetParam(device.Config, (Param)options);
                }
            }

            // Each remaining view model writes its own partition into the device after the empty
            // slots are reset.
            foreach (var item in _partitionViewModels)
            {
                item.UpdateContext(device);
            }

            _logger.Info($"{this} updated context");
        }

        #endregion
    }
}
