/*
 * Backs the transmitter partitions list screen. A transmitter has a fixed set of partitions, so
 * there is no add or remove: a new-configuration message builds one PartitionTransmitterViewModel
 * per partition of the observable device, sorted by partition Id, and selects the first. When the
 * configuration is written back, UpdateContext empties the device's partition list and lets each
 * view model append its own partition.
 */
using System.Linq;
using System.Collections.ObjectModel;
using MvvmCross.Plugin.Messenger;
using MvvmCross;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.Resources;
using Application.Core.DataContext;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.MvvmApp.Messages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class PartitionsTransmitterViewModel : BaseViewModel, IListItemSelector, IContextUpdater
    {
        #region Statements

        /// <summary>
        /// The index is a position in PartitionViewModels, and -1 means nothing is selected.
        /// </summary>
        private PartitionTransmitterViewModel _selectedPartition;
        private int _selectedIndexPartition;
        private ObservableCollection<PartitionTransmitterViewModel> _partitionViewModels;

        private readonly IDataContext _context;

        #endregion

        #region Public Properties

        public override string Title => Resource.Partitions;

        public PartitionTransmitterViewModel SelectedPartition
        {
            get { return _selectedPartition; }
            set { SetProperty(ref _selectedPartition, value); }
        }

        public int SelectedIndexPartition
        {
            get { return _selectedIndexPartition; }
            set { SetProperty(ref _selectedIndexPartition, value); }
        }

        public ObservableCollection<PartitionTransmitterViewModel> PartitionViewModels
        {
            get { return _partitionViewModels; }
            set { SetProperty(ref _partitionViewModels, value); }
        }

        /// <summary>
        /// Shows how many partitions exist against the device's maximum, e.g. "2/2".
        /// </summary>
        public string HeaderText => $"{Resource.Partitions}  {PartitionViewModels.Count}/{_context.ObservableDevice.Counts.Partitions}";

        #endregion

        #region Constructor

        public PartitionsTransmitterViewModel(IDataContext context)
        {
            _context = context;

            _selectedIndexPartition = -1;
            PartitionViewModels = new ObservableCollection<PartitionTransmitterViewModel>();

            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
        }

        #endregion

        #region ViewModels Commands

        /// <summary>
        /// Accepts one view model or a single-item selection list; a selection of several or of
        /// none clears SelectedPartition.
        /// </summary>
        public async void SetContentCommand(object items)
        {
            if (items == null)
            {
                return;
            }

            if (items is PartitionTransmitterViewModel vm)
            {
                SelectedIndexPartition = PartitionViewModels.IndexOf(vm);
                SelectedPartition = vm;
                vm.ViewAppearing();
                await _navigationService.Navigate(vm);
            }
            else
            {
                var models = ((System.Collections.IList)items).Cast<BaseViewModel>().ToList();

                if (models.Count == 1)
                {
                    models[0].ViewAppearing();
                    await _navigationService.Navigate(models[0]);
                }
                else
                {
                    SelectedPartition = null;
                }
            }
        }

        /// <summary>
        /// Selects and opens the first partition when nothing is selected yet, and refreshes the
        /// selected one, whose inputs may have been changed on other screens.
        /// </summary>
        public override void ViewAppearing()
        {
            if (PartitionViewModels.Count > 0 && SelectedIndexPartition == -1)
            {
                SelectedIndexPartition = 0;
                SelectedPartition = PartitionViewModels[0];
            }

            SelectedPartition?.ViewAppearing();
        }

        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
            if (viewModel is PartitionTransmitterViewModel itemViewModel)
            {
                SelectedIndexPartition = PartitionViewModels.IndexOf(itemViewModel);
                SetContentCommand(itemViewModel);
            }
        }

        #endregion

        #region Private Methods

        private void Search(SearchMessage message)
        {
            var searchGroup = new SearchedElementsGroup
            {
                Header = Title
            };

            foreach (var item in PartitionViewModels)
            {
                item.Search(this, message, searchGroup);
            }

            message.SearchElementsGroups.Add(searchGroup);
        }

        private void Clear()
        {
            foreach (var item in PartitionViewModels)
            {
                item.Dispose();
            }

            PartitionViewModels = new ObservableCollection<PartitionTransmitterViewModel>();
            SelectedIndexPartition = -1;
            SelectedPartition = null;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            foreach (var item in PartitionViewModels)
            {
                item.Dispose();
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Only transmitter configurations have transmitter partitions; for a panel the list stays
        /// empty.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            Clear();

            if (_context.TransmitterObservableDevice == null)
            {
                return;
            }

            var partitions = _context.ObservableDevice.Partitions
                .OfType<PartitionTransmitterObservable>()
                .OrderBy(p => p.Id);

            foreach (var partition in partitions)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<PartitionTransmitterViewModel>();
                vm.Initialize(partition);
                PartitionViewModels.Add(vm);
            }

            RaisePropertyChanged(() => HeaderText);
            ViewAppearing();
        }

        #endregion

        #region Choose List Item

        public void SelectListItem(object item)
        {
            if (item is PartitionTransmitterObservable partition)
            {
                var viewModel = PartitionViewModels.FirstOrDefault(p => p.Partition == partition);
                if (viewModel != null)
                {
                    ChangeSelectedItem(viewModel);
                }
            }
        }

        #endregion

        #region IContextUpdater

        /// <summary>
        /// Devices that are not transmitters are left unchanged.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!(device is ITransmitterDevice transmitterDevice))
            {
                return;
            }

            // Each view model appends its own partition, so the list is emptied first.
            transmitterDevice.Partitions.Clear();

            foreach (var item in PartitionViewModels)
            {
                item.UpdateContext(device);
            }

            _logger.Info($"{this} updated context");
        }

        #endregion
    }
}
