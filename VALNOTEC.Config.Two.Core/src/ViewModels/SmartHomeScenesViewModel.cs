using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Factories;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.Messages.SmartHome;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Lists the scenes in the device's smart home configuration and keeps that device collection
    /// and this view model collection in step on add and remove.
    /// </summary>
    public class SmartHomeScenesViewModel : BaseViewModel, IAddRemoveModel, IListItemSelector, IContextUpdater, ISearchResultTabViewModel
    {
        #region Attributes

        private ObservableCollection<SmartHomeSceneViewModel> _smartHomeSceneViewModels;
        private int _selectedIndex;
        private SmartHomeSceneViewModel _selectedScene;

        private readonly IDataContext _context;

        #endregion

        #region Observable properties

        public ObservableCollection<SmartHomeSceneViewModel> SmartHomeSceneViewModels
        {
            get => _smartHomeSceneViewModels;
            set => SetProperty(ref _smartHomeSceneViewModels, value);
        }

        public int SelectedIndexScene
        {
            get => _selectedIndex;

            set
            {
                // SavedIndex is written even when the value does not change, because SetProperty
                // only skips the backing field.
                SavedIndex = value;
                SetProperty(ref _selectedIndex, value);
            }
        }

        public SmartHomeSceneViewModel SelectedScene
        {
            get => _selectedScene;
            set => SetProperty(ref _selectedScene, value);
        }

        public override string Title => Resource.Scenes.ToUpper();

        /// <summary>
        /// Rules and scenes share one automation slot budget, so 5 rules and 2 scenes count as 7
        /// used slots.
        /// </summary>
        private int _automationsCount => _context.CpxObservableDevice.SmartHomeConfiguration.Rules.Count + SmartHomeSceneViewModels.Count;

        public string HeaderText => $"{Resource.Scenes} ({Resource.Automation} {_automationsCount}/{_context.CurrentContext.Counts.SmartHomeAvailableSectors})";

        #endregion

        #region Interface Properties

        public BaseViewModel MainModel { get; set; }

        public BaseViewModel TabModel => this;

        public bool AddedItem { get; set; }

        public bool RemovedItem { get; set; }
        
        public int SavedIndex { get; set; }

        public bool IsMultiList { get; set; }

        #endregion

        #region Constructor

        public SmartHomeScenesViewModel(IDataContext context)
        {
            _context = context;
            // An index of -1 means no selection; ViewAppearing later moves it to 0 once scenes
            // exist.
            SelectedIndexScene = -1;
            
            CreateObservableCollections();
        }

        #endregion

        #region Private methods

        private void RemoveMissingDevices(SmartConfigurationRemoveMissingDevicesMessage message)
        {
            if (message.ModifiedScenes > 0)
            {
                // Rebuild everything only when the cleanup actually changed scenes, so
                // missing-device tracking is recomputed from fresh view models.
                Initialize(null);
            }
        }
        
        private void RefreshContext(AutomationCollectionChangedMessage message)
        {
            RaisePropertyChanged(() => HeaderText);
        }

        private async void RemoveScene(RemoveSmartHomeSceneMessage message)
        {
            SmartHomeSceneViewModel smartHomeSceneViewModel = SmartHomeSceneViewModels.SingleOrDefault(e => e.Equals(message.SmartHomeSceneViewModel));

            // The sender's callback runs only after the user confirms and the scene is gone; if
            // the dialog is cancelled it is never called.
            if (await RemoveScene(smartHomeSceneViewModel))
            {
                message.RemovedAction.Invoke();
            }
        }
        
        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
            if (viewModel is SmartHomeSceneViewModel smartHomeSceneViewModel)
            {
                int index = SmartHomeSceneViewModels.IndexOf(smartHomeSceneViewModel);
                SelectedIndexScene = index;
                SetContentCommand(viewModel);
            }
        }

        private void Search(SearchMessage message)
        {
            SearchedElementsGroup searchedElementsGroup = new SearchedElementsGroup
                {Header = Resource.SmartHome + ": " + Resource.Scenes};

            foreach (SmartHomeSceneViewModel smartSceneViewModel in _smartHomeSceneViewModels)
            {
                smartSceneViewModel.Search(this, message, searchedElementsGroup);
            }

            message.SearchElementsGroups.Add(searchedElementsGroup);
        }
        
        private void CreateObservableCollections()
        {
            SmartHomeSceneViewModels = new ObservableCollection<SmartHomeSceneViewModel>();
            // The handler has to be attached again every time the collection instance is replaced,
            // or count and header updates stop.
            SmartHomeSceneViewModels.CollectionChanged += SmartHomeSceneViewModels_CollectionChanged;
        }
        
        private void SmartHomeSceneViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => SmartHomeSceneViewModels);
            RaisePropertyChanged(() => HeaderText);
            // Rules use the same slot budget, so other listeners are told to refresh their own
            // count.
            _messenger.Publish(new AutomationCollectionChangedMessage(this));
        }

        private void Initialize(NewConfigurationMessage message)
        {
            // Without smart home support the current scene list is left as it is, not cleared.
            if (!_context.CurrentContext.Properties.Support.SmartHomeConfiguration)
            {
                return;
            }
            
            Clear();

            // Each scene's Initialize adds its missing devices to this shared set again, so it is
            // emptied before the rebuild to avoid stale entries.
            SmartHomeHelper.ScenesWithMissingDevices.Clear();
            
            foreach (var jallanorScene in _context.CpxObservableDevice.SmartHomeConfiguration.Scenes)
            {
                var sceneViewModel = Mvx.IoCProvider.IoCConstruct<SmartHomeSceneViewModel>();
                sceneViewModel.Initialize(jallanorScene as SmartHomeSceneObservable);
                SmartHomeSceneViewModels.Add(sceneViewModel);
            }

            // Clear reset the selection to -1, so this picks the first scene again.
            ViewAppearing();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            
            foreach (var smartHomeSceneViewModel in SmartHomeSceneViewModels)
            {
                smartHomeSceneViewModel.Dispose();
            }
        }

        private void Clear()
        {
            foreach (var smartHomeSceneViewModel in SmartHomeSceneViewModels)
            {
                smartHomeSceneViewModel.Dispose();
            }

            // A new instance replaces the old one; the old scenes were disposed above, and
            // clearing that instance would not reach the new bindings.
            CreateObservableCollections();
            SelectedIndexScene = -1;
            SelectedScene = null;
        }

        public override void ViewAppearing()
        {
            RemovedItem = true;
            
            if (SmartHomeSceneViewModels.Count > 0)
            {
                if (SelectedIndexScene == -1)
                {
                    SelectedIndexScene = 0;
                }

                if (SelectedScene == null)
                {
                    SelectedScene = SmartHomeSceneViewModels[SelectedIndexScene];
                    SelectedScene?.ViewAppearing();
                }
            }
        }

        #endregion

        #region Commands

        public void AddSceneCommand()
        {
            // The count includes rules: with 8 sectors, 5 rules plus 3 scenes already block
            // another scene.
            if (_automationsCount >= _context.CurrentContext.Counts.SmartHomeAvailableSectors)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.ElementsLimitOfThisTypeHasBeenReached)));
                return;
            }
            
            SmartHomeSceneViewModel smartHomeSceneViewModel = Mvx.IoCProvider.IoCConstruct<SmartHomeSceneViewModel>();
            smartHomeSceneViewModel.Initialize();
            
            // The device model is updated before the view list, so the header count already
            // includes the new scene when CollectionChanged fires.
            _context.CpxObservableDevice.SmartHomeConfiguration.Scenes.Add(smartHomeSceneViewModel.Scene);
            SmartHomeSceneViewModels.Add(smartHomeSceneViewModel);

            // A new collection instance is published so bound views reload. Constructing it raises
            // no CollectionChanged, so the handler is called by hand with null args.
            SmartHomeSceneViewModels = new ObservableCollection<SmartHomeSceneViewModel>(SmartHomeSceneViewModels);
            SmartHomeSceneViewModels.CollectionChanged += SmartHomeSceneViewModels_CollectionChanged;
            SmartHomeSceneViewModels_CollectionChanged(this, null);
            
            AddedItem = true;
            // The new scene was appended, so it is the last index.
            SelectedIndexScene = SmartHomeSceneViewModels.Count-1;
        }

        public async Task RemoveScenesCommand(object elements)
        {
            SmartHomeSceneViewModel[] modelsCollection = (from SmartHomeSceneViewModel element in (IEnumerable)elements select element).ToArray();
            
            if (modelsCollection.Length > 0)
            {
                var removeDialog = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                // One confirmation covers the whole batch; each scene is then removed without its
                // own dialog.
                if (!await _navigationService.Navigate<int, bool>(removeDialog, modelsCollection.Length))
                {
                    return;
                }
                
                foreach (SmartHomeSceneViewModel remove in modelsCollection)
                {
                    await RemoveScene(remove, false);
                }
            }
        }

        private async Task<bool> RemoveScene(SmartHomeSceneViewModel smartHomeSceneViewModel, bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var removeDialog = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                if (!await _navigationService.Navigate<int, bool>(removeDialog, 1))
                {
                    return false;
                }
            }
            
            // The index is captured before removal so a neighbouring scene can be selected
            // afterwards.
            int index = SmartHomeSceneViewModels.IndexOf(smartHomeSceneViewModel);
            
            _context.CpxObservableDevice.SmartHomeConfiguration.Scenes.Remove(smartHomeSceneViewModel.Scene);
            SmartHomeSceneViewModels.Remove(smartHomeSceneViewModel);
            smartHomeSceneViewModel.Dispose();

            if (SmartHomeSceneViewModels.Count > 0)
            {
                // If the last item was removed, step back one: removing index 2 of 3 leaves a
                // count of 2, so index 1 is selected.
                if (SmartHomeSceneViewModels.Count == index)
                {
                    index--;
                }

                SelectedIndexScene = index;
            }
            else
            {
                SelectedIndexScene = -1;
                SelectedScene = null;
            }

            if (SelectedIndexScene >= 0)
            {
                SelectedScene = SmartHomeSceneViewModels.ElementAt(SelectedIndexScene);
            }

            return true;
        }

        /// <summary>
        /// A single scene opens it. A list of one opens that item, several clear the selection, and
        /// an empty list clears it too.
        /// </summary>
        public async void SetContentCommand(object items)
        {
            if (items == null)
            {
                return;
            }
            
            if (items is SmartHomeSceneViewModel smartHomeSceneViewModel)
            {
                SelectedIndexScene = SmartHomeSceneViewModels.IndexOf(smartHomeSceneViewModel);
                SelectedScene = smartHomeSceneViewModel;
                
                smartHomeSceneViewModel.ViewAppearing();
                await _navigationService.Navigate(smartHomeSceneViewModel);
            }
            else
            {
                // Anything other than a scene must be an IList, or this cast throws.
                IEnumerable<BaseViewModel> smartHomeSceneViewModels = ((IList) items).Cast<BaseViewModel>();
                if (smartHomeSceneViewModels.Any())
                {
                    if (smartHomeSceneViewModels.Count() > 1)
                    {
                        SelectedScene = null;
                    }
                    else
                    {
                        smartHomeSceneViewModels.ElementAt(0).ViewAppearing();
                        await _navigationService.Navigate(smartHomeSceneViewModels.ElementAt(0));
                    }
                }
                else
                {
                    SelectedScene = null;
                }
            }
        }

        public void SelectListItem(object item)
        {
            if (item is SmartHomeSceneViewModel scene)
            {
                ChangeSelectedItem(scene);
            }
        }

        public void UpdateContext(IDevice device, bool validates = true)
        {
        }

        #endregion
    }
}
