/*
 * Backs a connection-list screen. It keeps connections in an observable collection, opens add,
 * edit and remove-confirmation dialogs through the navigation service, and keeps one connection
 * flagged as selected. After every add or edit the list is re-sorted by type and each item's group
 * data is rebuilt; the touched item is then selected through SetSelectedIndex, which also syncs
 * SelectedIndex and publishes a DoEventsMessage. Initialize snapshots clones of the list.
 * SaveConfigurationCommand writes the Osm connections back and clears the reset flag; otherwise
 * CloseCommand restores the snapshot. A messenger subscription adds the connections to app-wide
 * search results.
 */
using Application.Core.Domain.Connection;
using Application.Core.Interfaces;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels;
using Application.Core.Models;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public abstract class ConnectionSettingsBaseViewModel : BaseDialogViewModel, IAddRemoveModel, IConnectionSettingsViewModel
    {
        #region Constructors

        protected ConnectionSettingsBaseViewModel(IAppConfigurationService appConfigurationService)
        {
            _appConfigurationService = appConfigurationService;

            // The token is kept in _subscriptionTokens, and MvxReference.Strong keeps the handler
            // alive even when nothing else references it.
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));

            // The type passed to the add dialog until a connection is added or edited.
            _lastConnectionType = ConnectionType.OsmServer;

            ConnectionsGroup = new ObservableCollection<ConnectionBase>();
        }
        #endregion

        #region Private methods

        private void Search(SearchMessage message)
        {
            // One group per search, headed by this screen's title, so matches are listed under it.
            var group = new SearchedElementsGroup
            {
                Header = Title
            };

            foreach (var connection in ConnectionsGroup)
                SearchAssistant.AddSearchElement(this, Resource.Connections, Functions.EnumDescriptionToString(connection.Type) + ": " + connection.Name,
                    group, message.SearchText, null);

            message.SearchElementsGroups.Add(group);
        }

        #endregion
        #region Properties

        public event System.Action OnCollectionChangeCancelled;

        public override string Title => Resource.ConnectionSettings;

        public ObservableCollection<ConnectionBase> ConnectionsGroup
        {
            get { return _connectionsGroup; }
            set { SetProperty(ref _connectionsGroup, value); }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            // Changing the value calls SetSelectedIndex with false so that it does not write
            // SelectedIndex again and recurse; the flags are still moved to the new index.
            set
            {
                var prev = _selectedIndex;
                SetProperty(ref _selectedIndex, value);
                SavedIndex = value;

                if (prev != value)
                {
                    SetSelectedIndex(value, false);
                }
            }
        }

        public bool AddedItem { get; set; }

        public bool RemovedItem { get; set; }

        public int SavedIndex { get; set; }

        public bool IsMultiList { get; set; }

        protected virtual AddConnectionBaseViewModel AddConnectionViewModel { get; }
        #endregion

        #region Commands

        public async void RemoveConnectionsCommand(object elements)
        {
            // Throws if elements is null or holds anything other than ConnectionBase.
            var modelsCollection = ((IEnumerable)elements).Cast<ConnectionBase>().ToArray();
            if (modelsCollection.Length == 0) return;

            var viewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>(); ;
            var dialogAnswer = await _navigationService.Navigate<int, bool>(viewModel, modelsCollection.Length);
            // Set whether the user confirms or cancels.
            RemovedItem = true;
            if (!dialogAnswer)
            {
                OnCollectionChangeCancelled?.Invoke();
                return;
            }
            // Confirmation was already given for the whole batch, so each removal skips its own
            // dialog.
            foreach (var modelToRemove in modelsCollection)
                await RemoveConnectionCommand(modelToRemove, false);
            RemovedItem = true;
        }

        public async Task<bool> RemoveConnectionCommand(ConnectionBase connection, bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var viewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var dialogAnswer = await _navigationService.Navigate<int, bool>(viewModel, 1);
                RemovedItem = true;
                if (!dialogAnswer)
                {
                    OnCollectionChangeCancelled?.Invoke();
                    return false;
                }
            }
            RemovedItem = true;
            // An item not in the list is skipped, but the method still returns true.
            var index = ConnectionsGroup.IndexOf(connection);
            if (index >= 0)
            {
                // Chooses which item inherits the selection. Removing index 0 of [A,B,C] selects
                // index 0, which becomes B after the shift; removing index 2 selects index 1. If
                // the last remaining item is removed, index 0 falls outside the now-empty list and
                // SetSelectedIndex leaves nothing selected.
                var indexToSelect = index;
                if (index == 0)
                {
                    indexToSelect = 0;
                }
                else if (index > 0 && ConnectionsGroup.Count > 1)
                {
                    indexToSelect = indexToSelect - 1;
                }
                else
                {
                    indexToSelect = -1;
                }
                ConnectionsGroup.RemoveAt(index);
                await RaisePropertyChanged(() => ConnectionsGroup);

                // The selection moves only when the removed item held it.
                if (connection.IsSelected)
                    SetSelectedIndex(indexToSelect);
            }

            return true;
        }

        public void SelectConnectionCommand(ConnectionBase connectionBase)
        {
            SetSelectedIndex(ConnectionsGroup.IndexOf(connectionBase));
        }

        public async void EditConnectionCommand(ConnectionBase connection)
        {
            // The connection is passed in; a null result means the dialog was cancelled.
            var selectedViewModel = await _navigationService.Navigate<object, ConnectionBase>(AddConnectionViewModel, connection);
            RemovedItem = true;
            if (selectedViewModel == null)
            {
                OnCollectionChangeCancelled?.Invoke();
                return;
            }

            _lastConnectionType = selectedViewModel.Type;
            // The edited copy replaces the original in the same slot and takes over its selection
            // flag.
            selectedViewModel.IsSelected = connection.IsSelected;
            var connIndex = ConnectionsGroup.IndexOf(connection);
            ConnectionsGroup[connIndex] = selectedViewModel;
            await RaisePropertyChanged(() => ConnectionsGroup);
            // ValidateGroup may reorder the list, so the edited item is looked up again after sorting.
            ValidateGroup();
            SetSelectedIndex(ConnectionsGroup.IndexOf(selectedViewModel));
        }

        public async void AddConnectionCommand()
        {
            // The dialog is given the last used type rather than a connection; a null result means
            // cancel.
            var newConnection = await _navigationService.Navigate<object, ConnectionBase>(AddConnectionViewModel, _lastConnectionType);
            if (newConnection == null)
            {
                RemovedItem = true;
                OnCollectionChangeCancelled?.Invoke();
                return;
            }
            AddedItem = true;
            _lastConnectionType = newConnection.Type;
            ConnectionsGroup.Add(newConnection);
            await RaisePropertyChanged(() => ConnectionsGroup);
            ValidateGroup();
            // IndexOf runs after sorting, so the new item is found at its sorted position.
            SetSelectedIndex(ConnectionsGroup.IndexOf(newConnection));
        }

        public virtual void SaveConfigurationCommand()
        {
            var config = _appConfigurationService.GetConfiguration() as AppConfigurationBase;
            if (config == null)
                return;

            // Only OsmConnection items are written; other ConnectionBase types in the list are
            // dropped from the saved list.
            config.OsmConnections = _connectionsGroup.Where(e => e as OsmConnection != null).Cast<OsmConnection>().ToList();

            _messenger.Publish(new ConnectionSettingsSavedMessage(this));
            // Marks the edits as kept, so CloseCommand does not roll them back.
            _resetConnections = false;
        }
        public override Task CloseCommand()
        {
            // Unsaved: the list is rebuilt from the snapshot clones. If no clone is flagged
            // selected, IndexOf(null) returns -1 and selection is left unchanged.
            if (_resetConnections)
            {
                ConnectionsGroup = new ObservableCollection<ConnectionBase>(_startingConnections);
                var selected = _startingConnections.FirstOrDefault(c => c.IsSelected);
                SelectConnectionCommand(selected);
            }
            else
            {
                // Saved: if several items are flagged, only the last one keeps the flag.
                var selected = ConnectionsGroup.LastOrDefault(c => c.IsSelected);
                foreach (var connectionBase in ConnectionsGroup)
                {
                    connectionBase.IsSelected = false;
                }
                if (selected != null)
                    selected.IsSelected = true;
            }
            return base.CloseCommand();
        }
        #endregion

        #region Private methods

        protected void SetSelectedIndex(int index, bool updateIndexProperty = true)
        {
            // Out-of-range indexes, including -1, are ignored without changing any flags.
            if (index < 0 || index >= ConnectionsGroup.Count)
                return;
            var connection = ConnectionsGroup[index];
            foreach (var conn in ConnectionsGroup)
                conn.IsSelected = false;

            connection.IsSelected = true;
            if (updateIndexProperty)
                SelectedIndex = index;
            _messenger.Publish(new DoEventsMessage(this));
        }

        protected void ValidateGroup()
        {
            // Assigns through the property, so SetProperty's change notification is raised for
            // the new sorted collection.
            ConnectionsGroup = new ObservableCollection<ConnectionBase>(_connectionsGroup.OrderBy(e => e.Type));
            UpdateUsedGroups();
        }

        protected void UpdateUsedGroups()
        {
            // A deferred query over the collection, handed as is to every new ModelGroup.
            var differentGroups = _connectionsGroup.Cast<IGroupedModel>().Select(d => d.Group.GroupId).Distinct();

            for (var i = 0; i < _connectionsGroup.Count; i++)
            {
                IGroupedModel connection = _connectionsGroup[i];
                // Each item keeps its group id and title but gets a fresh ModelGroup carrying the
                // distinct ids present in the list.
                connection.Group = new ModelGroup(connection.Group.GroupId, connection.Group.GroupTitle, differentGroups);
            }
        }
        public override void ViewAppearing()
        {
            RemovedItem = true;
            base.ViewAppearing();
        }

        public override Task Initialize()
        {
            var t = base.Initialize();

            _resetConnections = true;
            // The snapshot holds clones, so later flag changes on live items do not alter it. It
            // captures whatever ConnectionsGroup holds at this point, so the list must already be
            // filled for CloseCommand to restore it.
            _startingConnections = ConnectionsGroup.Select(c => c.Clone() as ConnectionBase).ToList();

            return t;
        }

        protected virtual void InitializeAppConfiguration()
        {
            // Clears first so that repeated calls do not duplicate entries; a missing
            // configuration leaves the list empty.
            ConnectionsGroup.Clear();
            var config = _appConfigurationService.GetConfiguration() as AppConfigurationBase;
            if (config == null)
                return;

            foreach (var osmConnection in config.OsmConnections)
                ConnectionsGroup.Add(osmConnection);
        }
        #endregion

        #region Variables declaration
        private ObservableCollection<ConnectionBase> _connectionsGroup;
        private int _selectedIndex;
        /// <summary>
        /// Updated after each successful add or edit.
        /// </summary>
        private ConnectionType _lastConnectionType;
        /// <summary>
        /// True from Initialize until a save; decides whether CloseCommand restores the snapshot.
        /// </summary>
        private bool _resetConnections;
        private ICollection<ConnectionBase> _startingConnections;

        private readonly IAppConfigurationService _appConfigurationService;
        #endregion

        #region Methods

        /// <summary>
        /// Empty; selection here runs through SelectedIndex and SetSelectedIndex.
        /// </summary>
        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
        }

        #endregion
    }
}
