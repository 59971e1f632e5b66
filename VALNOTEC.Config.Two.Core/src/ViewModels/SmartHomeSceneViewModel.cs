using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Factories;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Actions.Types;
using Application.Core.Jallanor.Domain.Scenes;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Editor for one scene: its name item, plus one action observable wrapping each JallanorAction,
    /// with Z-Wave actions linked to their device.
    /// </summary>
    public class SmartHomeSceneViewModel : BaseViewModel, ISmartHomeActionsHolder, ISearchViewModel, IContextUpdater
    {
        #region Attributes

        private GroupListItemModel _generalOptionsGroup = new GroupListItemModel {Text = Resource.Details};
        private ObservableCollection<SmartHomeActionObservable> _actions;

        private readonly TextListItemModel _name = new TextListItemModel((int) EditTextTypes.TEXT_STANDARD_TITLE){Text = Resource.Name};

        private SmartHomeSceneObservable _scene;
        
        private readonly IConnectionService _connectionService;
        private readonly ISmartHomeService _smartHomeService;
        private readonly IDataContext _context;
        
        #endregion
        
        #region Observable properties

        public GroupListItemModel GeneralOptionsGroup
        {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value);
        }

        public ObservableCollection<SmartHomeActionObservable> Actions
        {
            get => _actions;
            set => SetProperty(ref _actions, value);
        }
        
        public SmartHomeSceneObservable Scene
        {
            get => _scene;
            set => SetProperty(ref _scene, value);
        }
        
        public override string Title => Scene.Name;
        
        #endregion
        
        #region Constructor

        public SmartHomeSceneViewModel(
            IConnectionService connectionService, 
            ISmartHomeService smartHomeService,
            IDataContext context)
        {
            _connectionService = connectionService;
            _smartHomeService = smartHomeService;
            _context = context;
            
            // The groups and the Actions collection must exist before Initialize fills them. The
            // empty scene keeps Scene and Title non-null until the list calls Initialize again.
            InitializeGroups();
            InitializeCollections();
            AddActions();

            Scene = new SmartHomeSceneObservable();
            Initialize(Scene);
        }

        private void InitializeCollections()
        {
            Actions = new ObservableCollection<SmartHomeActionObservable>();
            // Item changes are re-raised as a change of the Actions property, so bindings on the
            // whole list refresh.
            Actions.CollectionChanged += (s, e) => RaisePropertyChanged(() => Actions);
        }

        #endregion

        #region Public methods

        public void Remove()
        {
            // Removal is left to the scene list through the messenger; this view closes only after
            // the list confirms the removal.
            _messenger.Publish(new RemoveSmartHomeSceneMessage(this, async () => await CloseCommand()));
        }
        
        public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            SearchAssistant.AddGroup(sender, _generalOptionsGroup, searchedElementGroup, message.SearchText, Title, this);

            foreach (SmartHomeActionObservable action in Actions)
            {
                // The Name is used, falling back to DisplayName when it is empty; an action
                // without a device gets a null label.
                string device = string.IsNullOrEmpty(action.SmartDevice?.Name) ? action.SmartDevice?.DisplayName : action.SmartDevice.Name;
                
                SearchAssistant.AddSearchElement(sender, Resource.Actions + " [" + device + "]", action.Action.GetActionText(), 
                    searchedElementGroup, message.SearchText, Scene.Name, this, action);
            }
        }
        
        #endregion
        
        #region Common functions

        private void AddActions()
        {
            _name.ChangeStateAction = () =>
            {
                // Name edits write straight into the scene model.
                Scene.Name = _name.Value;
            };
        }
        
        private void InitializeGroups()
        {
            _generalOptionsGroup.Items = new List<ListItemModel>
            {
                _name
            };
        }

        public void Initialize(SmartHomeSceneObservable scene)
        {
            Scene = scene;
            
            _name.Value = scene.Name;
            _name.Hint = scene.Name;
            
            // Actions are appended, not replaced, so a second call on the same instance adds them
            // again.
            foreach (JallanorAction jallanorAction in scene.Actions)
            {
                SmartHomeActionObservable sceneAction = new SmartHomeActionObservable
                {
                    Name = _smartHomeService.GetActionText(jallanorAction),
                    Action = jallanorAction
                };

                if (jallanorAction is JallanorActionZWave zWaveAction)
                {
                    // Node numbers are expected to be unique, since SingleOrDefault throws on
                    // duplicates. A null device context also yields null here.
                    var node = _context.CpxObservableDevice?.SmartDevices.SingleOrDefault(e => e.Node == zWaveAction.Node);
                    
                    sceneAction.SmartDevice = node;

                    if (node == null)
                    {
                        // An unmatched node is recorded in the shared set, which the scene list
                        // empties before each rebuild.
                        SmartHomeHelper.AddSceneMissingDevice(scene, zWaveAction.Node);
                    }
                }
                
                Actions.Add(sceneAction);
            }
        }

        #endregion

        #region Commands

        public async void AddActionCommand()
        {
            // The flag stays true only when no smart device has any parameter or advanced option;
            // the first device that has one ends the loop and lets the dialog open.
            bool hasValidDevices = true;

            foreach (var sDevice in _context.ObservableDevice.SmartDevices)
            {
                var device = SmartHomeObservableFactory
                    .GetViewModelFromObservableDevice(sDevice as SmartDeviceObservable);

                if (device.ParametersGroup.Items.Count + device.AdvancedOptionsGroup.Items.Count > 0)
                {
                    hasValidDevices = false;
                    break;
                }
            }

            if (hasValidDevices)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.NoValidSmartDevices)));
                return;
            }
            
            var addActionViewModel = Mvx.IoCProvider.IoCConstruct<SmartHomeAddActionViewModel>();
            var action = await _navigationService.Navigate<ISmartHomeActionsHolder, SmartHomeActionObservable>(addActionViewModel, this);

            // A null result means the add dialog was left without an action.
            if (action != null)
            {
                Actions.Add(action);
            }

        }

        public async void RemoveActionsCommand(object elements)
        {
            SmartHomeActionObservable[] modelsCollection = (from SmartHomeActionObservable element in (System.Collections.IEnumerable)elements select element).ToArray();
            
            if (modelsCollection.Length > 0)
            {
                var removeDialog = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                if (!await _navigationService.Navigate<int, bool>(removeDialog, modelsCollection.Length))
                {
                    return;
                }
                
                // One confirmation covers the batch, so each removal skips its own dialog.
                foreach (SmartHomeActionObservable remove in modelsCollection)
                {
                    await RemoveAction(remove, false);
                }
            }
        }
        
        private async Task<bool> RemoveAction(SmartHomeActionObservable smartHomeSceneAction, bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var removeDialog = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                if (!await _navigationService.Navigate<int, bool>(removeDialog, 1))
                {
                    return false;
                }
            }
            
            Actions.Remove(smartHomeSceneAction);
            return true;
        }
        
        public async void EditActionCommand(object elements)
        {
            SmartHomeActionObservable[] collection = (from SmartHomeActionObservable e in (System.Collections.IEnumerable)elements select e).ToArray();
            if (collection.Length == 0)
            {
                return;
            }
            
            // Only the first selected action is edited, even when several are selected.
            var element = collection.First();
            var device = SmartHomeObservableFactory
                .GetViewModelFromObservableDevice(element.SmartDevice as SmartDeviceObservable);
            
            var editActionViewModel = Mvx.IoCProvider.IoCConstruct<SmartHomeAddActionSelectPropertiesViewModel>();
            editActionViewModel.Initialize(element, false);
            
            var newAction = await _navigationService.Navigate<SmartDeviceViewModel, SmartHomeActionObservable>(editActionViewModel, device);

            if (newAction != null)
            {
                var index = Actions.IndexOf(element);
                // The action is replaced in place to keep its position in the execution order.
                Actions[index] = newAction;
            }
        }
        
        public async void RunSceneCommand()
        {
            // Index 0 holds the name and index 1 the actions. Select is lazy, so the actions are
            // read only when the dialog enumerates them.
            var data = new List<object>
            {
                Scene.Name,
                Actions.Select(a => a.Action)
            };
            
            var runSceneDialogViewModel = Mvx.IoCProvider.IoCConstruct<WriteConfigurationDialogViewModel>();
            runSceneDialogViewModel.SmartSceneData = data;
            
            if (await runSceneDialogViewModel.StartWriteSmartSceneCommand())
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(Resource.SceneRunSuccess)));
            }
        }
        
        public void UpdateContext(IDevice device, bool validates = true)
        {
            // Only CPX devices carry a smart home configuration; others are skipped.
            if (!(device is ICpxDevice cpxDevice))
            {
                return;
            }

            var newScene = new JallanorScene
            {
                Name = Scene.Name,
                Actions = Actions.Select(a => a.Action).ToList()
            };
            
            // The same JallanorScene is added both to the observable configuration and to the target
            // device's configuration.
            _context.CpxObservableDevice.SmartHomeConfiguration.Scenes.Add(new SmartHomeSceneObservable(newScene));
            cpxDevice.SmartHomeConfiguration.Scenes.Add(newScene);
        }

        #endregion
    }
}
