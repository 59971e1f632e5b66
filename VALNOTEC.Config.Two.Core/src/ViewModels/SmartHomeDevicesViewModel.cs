using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Snap.Packets;
using Application.Core.DataContext;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.SmartDevices;
using Application.Core.Factories;
using Application.Core.Interfaces.SerialPort;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Jallanor.Domain.Rules;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.Messages.SmartHome;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using SmartDeviceClass = Application.Core.Domain.SmartDevices.SmartDeviceClass;
// ReSharper disable RedundantAssignment

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class SmartHomeDevicesViewModel : BaseViewModel, IAddRemoveModel, IListItemSelector, IContextUpdater, ISearchResultTabViewModel
    {
        #region Private fields
        private SmartDeviceViewModel _selectedSmartDevice;
        private int _selectedIndexSmartDevice;
        private ObservableCollection<SmartDeviceViewModel> _smartDeviceViewModels;
        private readonly IDataContext _context;
        private readonly IMemoryMapService _memoryMapService;
        private readonly IAppConfigurationService _appConfigurationService;
        private readonly ISerialPortChecker _serialPortChecker;
        #endregion

        #region PropertiesListIWithHeader

        public SmartDeviceViewModel SelectedSmartDevice
        {
            get => _selectedSmartDevice;
            set => SetProperty(ref _selectedSmartDevice, value);
        }

        public int SelectedIndexSmartDevice
        {
            get => _selectedIndexSmartDevice;
            set
            {
                // SavedIndex mirrors every assignment, including -1 for no selection.
                SavedIndex = value;
                SetProperty(ref _selectedIndexSmartDevice, value);
            }
        }

        public ObservableCollection<SmartDeviceViewModel> SmartDeviceViewModels
        {
            get => _smartDeviceViewModels;
            set => SetProperty(ref _smartDeviceViewModels, value);
        }

        public bool AddedItem { get; set; }
        public bool RemovedItem { get; set; }

        public int SavedIndex { get; set; }

        public bool IsMultiList { get; set; }

        public override string Title => Resource.Devices.ToUpper();
        /// <summary>
        /// Shows the listed count against the limit from Counts.SmartDevices, for example "Devices
        /// 3/32".
        /// </summary>
        public string HeaderText => $"{Resource.Devices}  {SmartDeviceViewModels.Count}/{_context.ObservableDevice.Counts.SmartDevices}";
        #endregion

        #region Implementation of ISearchableTab

        public BaseViewModel MainModel { get; set; }

        public BaseViewModel TabModel => this;
        #endregion

        public SmartHomeDevicesViewModel(IDataContext context, IMemoryMapService memoryMapService, ISerialPortChecker serialPortChecker, IAppConfigurationService appConfigurationService)
        {
            _context = context;
            _memoryMapService = memoryMapService;
            _serialPortChecker = serialPortChecker;
            _appConfigurationService = appConfigurationService;
            // -1 means no selection. The field is set directly so SavedIndex keeps its default.
            _selectedIndexSmartDevice = -1;
            Title = Resource.SmartHome;
            CreateObservableCollections();
            // Configuration reloads rebuild the bound collection, so they are handled on the main
            // thread.
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            _subscriptionTokens.Add(_messenger.Subscribe<RemoveSmartDeviceMessage>(Remove));
        }


        /// <summary>
        /// RemovedAction runs only when the user confirmed and the panel round trip finished.
        /// </summary>
        private async void Remove(RemoveSmartDeviceMessage message)
        {
            var smartDevice = SmartDeviceViewModels.SingleOrDefault(e => e.SmartDevice.Equals(message.SmartDevice));
            var result = await RemoveElementsCommand(new object[] { smartDevice });
            if (result)
            {
                message.RemovedAction();
            }
        }


        #region ISelector

        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
            if (viewModel is SmartDeviceViewModel smVm)
            {
                var index = SmartDeviceViewModels.IndexOf(smVm);
                SelectedIndexSmartDevice = index;
            }
        }

        public void SelectListItem(object item)
        {
            if (item is SmartDeviceViewModel smVm)
            {
                ChangeSelectedItem(smVm);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            foreach (var vm in SmartDeviceViewModels)
            {
                vm.Dispose();
            }
        }

        private void CreateObservableCollections()
        {
            SmartDeviceViewModels = new ObservableCollection<SmartDeviceViewModel>();
            SmartDeviceViewModels.CollectionChanged += SmartDeviceViewModels_CollectionChanged;
        }

        private void SmartDeviceViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => SmartDeviceViewModels);
            RaisePropertyChanged(() => HeaderText);
        }

        /// <summary>
        /// Accepts a device model, a device view model, or a list selection from the view. Null is
        /// ignored.
        /// </summary>
        public async void SetContentCommand(object input)
        {
            if (input == null)
            {
                return;
            }

            if (input is SmartDeviceObservable)
            {
                var sm = SmartDeviceViewModels.SingleOrDefault(s => s.SmartDevice.Equals(input));
                if (sm == null)
                {
                    return;
                }

                SelectedIndexSmartDevice = SmartDeviceViewModels.IndexOf(sm);
                SelectedSmartDevice = sm;
                sm.ViewAppearing();
                await _navigationService.Navigate(sm);
            }
            else if (input is SmartDeviceViewModel sm)
            {
                SelectedIndexSmartDevice = SmartDeviceViewModels.IndexOf(sm);
                SelectedSmartDevice = sm;
                sm.ViewAppearing();
                await _navigationService.Navigate(sm);
            }
            else
            {
                // A multi-selection or an empty selection clears the single selected device. Only
                // one selected item opens its page.
                var items = ((IList)input).Cast<BaseViewModel>();
                if (items.Any())
                {
                    if (items.Count() > 1)
                    {
                        SelectedSmartDevice = null;
                    }
                    else
                    {
                        if (items.ElementAt(0) is SmartDeviceViewModel smartDevice)
                        {
                            smartDevice.ViewAppearing();
                            await _navigationService.Navigate(smartDevice);
                        }
                    }
                }
                else
                {
                    SelectedSmartDevice = null;
                }
            }
        }

        /// <summary>
        /// When items exist, an unset index falls back to the first device, and that device is
        /// selected and told it is appearing.
        /// </summary>
        public override void ViewAppearing()
        {
            RemovedItem = true;
            if (SmartDeviceViewModels.Count > 0)
            {
                if (SelectedIndexSmartDevice == -1)
                {
                    SelectedIndexSmartDevice = 0;
                }

                if (SelectedSmartDevice == null)
                {
                    SelectedSmartDevice = SmartDeviceViewModels[SelectedIndexSmartDevice];
                    SelectedSmartDevice?.ViewAppearing();
                }
            }
        }

        public void Clear()
        {
            foreach (var vm in SmartDeviceViewModels)
            {
                vm.Dispose();
            }
            CreateObservableCollections();
            SelectedIndexSmartDevice = -1;
            SelectedSmartDevice = null;

            _messenger.Publish(new PartitionsChangedMessage(this));
        }

        private void UpdateSortedCollection()
        {
            // OrderBy is stable, so devices with equal Node keep their load order.
            var sortedCollection = SmartDeviceViewModels.OrderBy(d => d.SmartDevice.Node);

            var observableCollection = new ObservableCollection<SmartDeviceViewModel>();
            foreach (var cs in sortedCollection)
            {
                observableCollection.Add(cs);
            }
            // Replacing the whole collection raises one property change instead of one per item.
            // The handler must be attached again on the new instance.
            SmartDeviceViewModels = new ObservableCollection<SmartDeviceViewModel>(observableCollection);
            SmartDeviceViewModels.CollectionChanged += SmartDeviceViewModels_CollectionChanged;
        }

        private void Search(SearchMessage message)
        {
            var returnedResults = new SearchedElementsGroup { Header = $"{Resource.SmartHome}: " + Resource.SmartDevices };
            foreach (var viewModel in SmartDeviceViewModels)
            {
                viewModel.Search(this, message, returnedResults);
            }
            message.SearchElementsGroups.Add(returnedResults);
        }

        private void Initialize(NewConfigurationMessage message)
        {
            Clear();

            foreach (ISmartDevice sd in _context.ObservableDevice.SmartDevices)
            {
                var sdo = sd as SmartDeviceObservable;
                SmartDeviceViewModel model;

                // Each device class gets its own view model type. Unknown classes get the base
                // view model.
                switch (sd.Class)
                {
                    case SmartDeviceClass.DoorWindow:
                        model = Mvx.IoCProvider.IoCConstruct<SmartDeviceDoorWindowViewModel>();
                        break;
                    case SmartDeviceClass.Thermostat:
                        model = Mvx.IoCProvider.IoCConstruct<SmartDeviceThermostatViewModel>();
                        break;
                    case SmartDeviceClass.Wallplug:
                        model = Mvx.IoCProvider.IoCConstruct<SmartDeviceWallplugViewModel>();
                        break;
                    case SmartDeviceClass.Dimmer:
                        model = Mvx.IoCProvider.IoCConstruct<SmartDeviceDimmerViewModel>();
                        break;
                    case SmartDeviceClass.Pir:
                        model = Mvx.IoCProvider.IoCConstruct<SmartDevicePIRViewModel>();
                        break;
                    default:
                        model = Mvx.IoCProvider.IoCConstruct<SmartDeviceViewModel>();
                        break;
                }

                model.Initialize(sdo);
                SmartDeviceViewModels.Add(model);
            }
            UpdateSortedCollection();
            ViewAppearing();
        }

        /// <summary>
        /// Removes selected <see cref="SmartDeviceViewModel"/>(s) from <see cref="SmartDeviceViewModels"/> collection.
        /// </summary>
        /// <param name="elements"> Collection of <see cref="SmartDeviceViewModel"/> to remove. Accepts type as <see cref="object"/> for compatibility.</param>
        /// <returns><see cref="Task"/></returns>
        public async Task<bool> RemoveElementsCommand(object elements)
        {
            // An OSM connection shows an error dialog and blocks the removal before the user is
            // asked anything.
            if (CheckForOSMConnection())
            {
                return false;
            }
            if (elements == null)
            {
                return false;
            }
            // The argument may be any enumerable of device view models. The array keeps the set
            // fixed while items leave the list.
            var modelsCollection = ((IEnumerable)elements).Cast<SmartDeviceViewModel>().ToArray();
            var devicesToRemove = new List<int>();

            var numbOfElements = modelsCollection.Length;
            if (numbOfElements > 0)
            {
                var dialogViewModel = DialogAssistant.AskUser(DialogType.RemoveSmartDevice, numbOfElements);

                var result = await _navigationService.Navigate<DialogResult>(dialogViewModel);
                if (result == DialogResult.Cancel)
                {
                    return false;
                }

                if (!IsPortAvilibility())
                {
                    return false;
                }

                var index = SelectedIndexSmartDevice;

                foreach (var model in modelsCollection)
                {
                    // The index is overwritten on each pass, so after the loop it holds the
                    // position of the last removed model, taken before that model left the list.
                    index = SmartDeviceViewModels.IndexOf(model);
                    // The node is passed to the dialog offset by 10000 and is collected before the
                    // model is removed, so the dialog receives every confirmed device.
                    devicesToRemove.Add(model.SmartDevice.BaseDevice.Node + 10000);
                    model.Dispose();
                    SmartDeviceViewModels.Remove(model);
                    _context.ObservableDevice.SmartDevices.Remove(model.SmartDevice);
                }

                RemovedItem = true;
                UpdateSortedCollection();

                if (_smartDeviceViewModels.Count > 0)
                {
                    // When the removed item was the last one, the saved index now equals Count and
                    // steps back one. With 3 devices and index 2 removed, Count becomes 2 and
                    // index becomes 1.
                    if (_smartDeviceViewModels.Count == index)
                    {
                        index--;
                    }

                    SelectedIndexSmartDevice = index;
                }
                else
                {
                    SelectedIndexSmartDevice = -1;
                    SelectedSmartDevice = null;
                }
            }
            // With nothing to remove the port is checked here; otherwise it was checked before
            // the removal above. When the port is busy, the result is false.
            else if (!IsPortAvilibility())
            {
                return false;
            }

            var viewModelDialog = Mvx.IoCProvider.IoCConstruct<SmartDeviceChangeDialogViewModel>();
            viewModelDialog.Prepare(ConnectionTaskType.ManageSmartDevice);
            viewModelDialog.DevicesToRemove = devicesToRemove;

            var newDevices = await _navigationService.Navigate<ICollection<SmartDevice>>(viewModelDialog);

            UpdateSmartDevices(newDevices);
            // The handler ignores its arguments. Calling it directly raises change notices for the
            // list and HeaderText after UpdateSmartDevices has replaced the collection.
            SmartDeviceViewModels_CollectionChanged(null, null);

            // Rules are checked against the devices the user removed and the list the panel
            // reported back. Nodes that are still present are not counted as missing.
            var rules = SmartHomeHelper.FindAllRulesWithMissingDevices(_context.CpxObservableDevice.SmartHomeConfiguration.Rules, modelsCollection.Select(m => m.SmartDevice), newDevices, out var nodes);
            await RemoveConnectedDevices(rules, nodes);
            return true;
        }

        private async Task RemoveConnectedDevices(IList<IJallanorRule> rulesToModify, IList<int> nodes)
        {
            // The user is asked only when at least one rule and at least one missing node were
            // found.
            if (rulesToModify.Any() && nodes.Any())
            {
                var model = DialogAssistant.AskUser(DialogType.SmartHomeConfigurationtAlertWithChangeList, null);
                model.Title = Resource.SmartHomeConfiguration;
                model.ConfirmationMessage = Resource.CompletelyRemoveRulesWithMissingDevices;

                var dialogResult = await _navigationService.Navigate<DialogResult>(model);
                var removeFully = dialogResult == DialogResult.RemoveReferencesFully;

                var message = new SmartConfigurationRemoveMissingDevicesMessage(this, rulesToModify, nodes, _context, removeFully);

                if (nodes.Any())
                {
                    _messenger.Publish(message);
                    await Task.Delay(100);

                    // The placeholders are replaced by hand, and the literal "\n" sequences in the
                    // resource become real line breaks.
                    var info = Resource.SmartHomeDevicesReferencesRemovedFromRules
                                       .Replace("{0}", $"{nodes.Count}")
                                       .Replace("{1}", $"{rulesToModify.Count}")
                                       .Replace("\\n", "\n");
                    // A full removal replaces the reference-count text with the count of removed
                    // rules.
                    if ( removeFully)
                    {
                        info = Resource.RulesRemovedTemplate.Replace("{0}", $"{rulesToModify.Count}");
                    }

                    await DialogAssistant.ShowInfoDialog(_navigationService, null, info, Resource.ReferencesRemoved);
                }

                // The shared helper collections are emptied after each cleanup so the next search
                // starts from nothing.
                SmartHomeHelper.EmptyRules.Clear();
                SmartHomeHelper.RulesWithMissingDevices.Clear();
                SmartHomeHelper.ScenesWithMissingDevices.Clear();
            }
        }

        public async void ResetSmartModuleCommand()
        {
            if (CheckForOSMConnection())
            {
                return;
            }

            // This takes a copy of the current devices before UpdateSmartDevices clears the
            // context list. It serves as the removed set for the rule check.
            var removedDevices = _context.ObservableDevice.SmartDevices.ToList();

            var model = DialogAssistant.AskUser(DialogType.SmartHomeConfigurationtAlertWithChangeList, null);
            model.Title = Resource.ResetSmartModule;
            model.ConfirmationMessage = Resource.SmartModuleResetWarning;
            var result = await _navigationService.Navigate<DialogResult>(model);

            // Only Dismiss aborts here. Any other result goes on to reset the module.
            if (result == DialogResult.Dismiss)
            {
                return;
            }

            if (!IsPortAvilibility())
            {
                return;
            }

            var viewModelDialog = Mvx.IoCProvider.IoCConstruct<SmartDeviceChangeDialogViewModel>();
            viewModelDialog.Prepare(ConnectionTaskType.ManageSmartDevice);
            viewModelDialog.DevicesToRemove = null;
            var newDevices = await _navigationService.Navigate<ICollection<SmartDevice>>(viewModelDialog);

            // When navigation yields no result, the devices collected by the dialog are used. If
            // both are null, the list is left unchanged.
            if(newDevices == null)
            {
                newDevices = viewModelDialog.NewSmartDevices;
            }
            if (newDevices == null)
            {
                return;
            }

            UpdateSmartDevices(newDevices);
            SmartDeviceViewModels_CollectionChanged(null, null);

            var rules = SmartHomeHelper.FindAllRulesWithMissingDevices(_context.CpxObservableDevice.SmartHomeConfiguration.Rules, removedDevices, newDevices,out var nodes);
            await RemoveConnectedDevices(rules, nodes);
        }

        public async void RefreshDeviceCommand()
        {
            if (!IsPortAvilibility())
            {
                return;
            }
            // Copied before refresh so devices missing from the new list can be found in rules
            // afterwards.
            var removedDevices = _context.ObservableDevice.SmartDevices.ToList();
            
            var viewModelDialog = Mvx.IoCProvider.IoCConstruct<SmartDeviceChangeDialogViewModel>();
            viewModelDialog.Prepare(ConnectionTaskType.RefreshDevice);
            viewModelDialog.ControlMode = SnapL_ControlPanelMode.Nothing;
            var newDevices = await _navigationService.Navigate<ICollection<SmartDevice>>(viewModelDialog);

            if (newDevices == null)
            {
                newDevices = viewModelDialog.NewSmartDevices;
            }
            // Null from both sources means the refresh was cancelled. The device list and rules
            // stay untouched.
            if(newDevices == null)
            {
                _messenger.Publish(new SnackBarMessage(this,SnackBarMessageFactory.AlertMessage(Resource.OperationWasCancelled)));
            }
            else
            {
                UpdateSmartDevices(newDevices);
                SmartDeviceViewModels_CollectionChanged(null, null);
                var rules = SmartHomeHelper.FindAllRulesWithMissingDevices(_context.CpxObservableDevice.SmartHomeConfiguration.Rules, removedDevices, newDevices, out var nodes);
                await RemoveConnectedDevices(rules, nodes);
            }
        }

        public async void UnpairDeviceCommand()
        {
            await StartPairUnpair(SnapL_ControlPanelMode.ForceUnpair);
        }

        public async void PairDeviceCommand()
        {
            await StartPairUnpair(SnapL_ControlPanelMode.StartPairing);
        }

        /// <summary>
        /// Returns false only when OSM or a busy port blocks the action. A cancelled dialog still
        /// returns true.
        /// </summary>
        private async Task<bool> StartPairUnpair(SnapL_ControlPanelMode mode)
        {
            if (CheckForOSMConnection() || !IsPortAvilibility())
            {
                return false;
            }

            var viewModelDialog = Mvx.IoCProvider.IoCConstruct<SmartDeviceChangeDialogViewModel>();
            viewModelDialog.Prepare(ConnectionTaskType.StartPairingUnpairing);
            viewModelDialog.ControlMode = mode;
            var newDevices = await _navigationService.Navigate<ICollection<SmartDevice>>(viewModelDialog);

            if (newDevices == null)
            {
                newDevices = viewModelDialog.NewSmartDevices;
            }

            UpdateSmartDevices(newDevices);
            SmartDeviceViewModels_CollectionChanged(null, null);

            // Success means the dialog reported a changed device, or the panel returned an empty
            // list. Null devices with no changed id count as cancelled.
            if (viewModelDialog.ChangedDeviceId != 0 || (newDevices != null && newDevices.Count == 0))
            {
                var message = mode == SnapL_ControlPanelMode.StartPairing ? Resource.CorrectlyPairedDevice : Resource.CorretlyUnpairedDevice;
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(message)));

                // If no device matches the serial number, sm is null and SelectListItem ignores
                // it.
                var sm = SmartDeviceViewModels.FirstOrDefault(sd => sd.SmartDevice.SerialNumber == viewModelDialog.ChangedDeviceId);
                SelectListItem(sm);
            }
            else
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.OperationWasCancelled)));
            }

            return true;
        }

        private void UpdateSmartDevices(ICollection<SmartDevice> newDevices)
        {
            if (newDevices == null)
            {
                return;
            }

            // Clear disposes the old view models and publishes PartitionsChangedMessage. The
            // context list is then rebuilt from the panel data.
            Clear();

            _context.ObservableDevice.SmartDevices.Clear();
            foreach (var device in newDevices)
            {
                SmartDeviceObservable sdo = SmartHomeObservableFactory.GetObservableDevice(device);
                _context.ObservableDevice.SmartDevices.Add(sdo);
            }
            // Initialize does not read its message, so null is accepted. It clears again and
            // rebuilds sorted view models from the context.
            Initialize(null);
        }

        /// <summary>
        /// Returns true when the action must stop. The error dialog has already been shown by then.
        /// </summary>
        private bool CheckForOSMConnection()
        {
            if (_appConfigurationService.GetConnectionType() == ConnectionType.OsmServer)
            {
                ShowErrorDialog(Resource.SmartActionOsmServerConnectionNotSupported);
                return true;
            }

            return false;
        }

        private void ShowErrorDialog(string message, bool displayConnection = true)
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<InfoDialogViewModel>();
            viewModel.Title = Resource.SmartDevices;
            viewModel.InfoMessage = message;
            viewModel.IsError = true;
            viewModel.DisplayConnectionButton = displayConnection;
            // Navigation is not awaited, so the caller goes on while the dialog is open.
            _navigationService.Navigate(viewModel);
        }

        private bool IsPortAvilibility()
        {
            if (_serialPortChecker.IsConfigurationPortInUse)
            {
                ShowErrorDialog(Resource.DeviceIsOccupied, false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the device view models back into a CPX configuration. Other device types are
        /// ignored.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!(device is ICpxDevice cpx))
            {
                return;
            }
            cpx?.SmartDevices.Clear();
            foreach (var vm in _smartDeviceViewModels)
            {
                // Each view model writes its own data first. Only devices with a non-negative
                // LineIn then get their panel input forced to motion sensor, non-permanent
                // interlocking and disabled.
                vm.UpdateContext(device, true);
                if (vm.SmartDevice.BaseDevice is ISmartDeviceInput sdd && sdd.LineIn >= 0)
                {
                    var input = sdd.LineIn;
                    var inputMode = _memoryMapService.GetParam<CpxInputMode>(device.Config, input);
                    inputMode.Mode = InputMode.MotionSensor;
                    inputMode.IsInterlockingPermanent = false;
                    _memoryMapService.SetParam(device.Config, inputMode);
                    var inputOptions = _memoryMapService.GetParam<CpxInputOptions>(device.Config, input);
                    inputOptions.IsDisabled = true;
                    _memoryMapService.SetParam(device.Config, inputOptions);
                }
            }

            _logger.Info($"{this} updated context");
        }
    }
}
