using System.Collections.Generic;
using Application.Core.MvvmApp.Models.ListModels;
using System.Linq;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using System.ComponentModel;
using Application.Core.Services;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.MvvmApp.Models.ListModels.Wrappers;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Actions.Types.ZWave;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Dialog that receives a device view model and returns a new action for that device. Only the
    /// parameters the user selects are set on the action.
    /// </summary>
    public class SmartHomeAddActionSelectPropertiesViewModel : BaseDialogViewModel<SmartDeviceViewModel, SmartHomeActionObservable>
    {
        private IList<CheckableListItemWrapper> _parametersGroup;
        private string _addButtonText;
        private bool _canSaveAction;
        private SmartHomeActionObservable _smartHomeAction;
        private SmartDeviceViewModel _smartDeviceViewModel;
        private readonly ISmartHomeService _smartHomeService;

        public IList<CheckableListItemWrapper> ParametersGroup
        {
            get => _parametersGroup;
            set => SetProperty(ref _parametersGroup, value);
        }

        public string AddButtonText
        {
            get => _addButtonText;
            set => SetProperty(ref _addButtonText, value);
        }

        public bool CanSaveAction
        {
            get => _canSaveAction;
            set => SetProperty(ref _canSaveAction, value);
        }

        public override string Title => Resource.AddingActions + " - " + _smartDeviceViewModel?.SmartDevice.DisplayNameFull;
        public SmartHomeAddActionSelectPropertiesViewModel(ISmartHomeService smartHomeService)
        {
            _smartHomeService = smartHomeService;
            AddButtonText = Resource.Add;
            CanSaveAction = false;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Recomputes the save state from the current selection. Prepare must have run first,
            // since ParametersGroup is null until then.
            CanSaveAction = ParametersGroup.Any(el => el.IsSelected);
        }

        public override void Prepare(SmartDeviceViewModel smartDevice)
        {
            _smartDeviceViewModel = smartDevice;
            
            var allParamsOfChoosenDevice = _smartDeviceViewModel.ParametersGroup.Items.Where(e => e.IsVisible).ToList();
            // Initialize must be called before Prepare for edit mode to apply. With no existing
            // action, the dialog offers every visible parameter of the device.
            if(_smartHomeAction?.Action != null)
            {
                CanSaveAction = true;
                ParametersGroup = new List<CheckableListItemWrapper>();

                var checkablesInSelectionAction = allParamsOfChoosenDevice.OfType<CheckableListItemModel>();
                var slidersInSelectionAction = allParamsOfChoosenDevice.OfType<SliderListItemModel>();
                var floatingSlidersInSelectionAction = allParamsOfChoosenDevice.OfType<SliderFloatingListItemModel>();

                switch (_smartHomeAction.Action.Type)
                {
                    case JallanorActionType.ZWaveSwitch:
                        var zWaveActionSwitch = _smartHomeAction.Action as ZWaveActionSwitch;
                        // Expects the device to expose at least one checkable parameter; First
                        // throws otherwise.
                        checkablesInSelectionAction.First().Checked = zWaveActionSwitch.TurnOn.GetValueOrDefault();
                        // A null TurnOn means the action does not set it. It is shown unchecked
                        // and left unselected.
                        ParametersGroup.Add(new CheckableListItemWrapper(checkablesInSelectionAction.First()) { IsSelected = zWaveActionSwitch.TurnOn != null });
                        break;

                    case JallanorActionType.ZWaveMultiswitch:
                        var zWaveActionMultiswitch = _smartHomeAction.Action as ZWaveActionMultiswitch;
                        checkablesInSelectionAction.First().Checked = zWaveActionMultiswitch.TurnOn.GetValueOrDefault();
                        slidersInSelectionAction.First().Value = (long)zWaveActionMultiswitch.LevelPercent.GetValueOrDefault();
                        ParametersGroup.Add(new CheckableListItemWrapper(checkablesInSelectionAction.First()) { IsSelected = zWaveActionMultiswitch.TurnOn != null });
                        ParametersGroup.Add(new CheckableListItemWrapper(slidersInSelectionAction.First()) { IsSelected = zWaveActionMultiswitch.LevelPercent != null });
                        break;

                    case JallanorActionType.ZWaveThermostat:
                        var zWaveActionThermostat = _smartHomeAction.Action as ZWaveActionThermostat;
                        // Temperature is held in tenths of a degree, so 215 is shown as 21.5.
                        floatingSlidersInSelectionAction.First().Value = (zWaveActionThermostat.Temperature * 0.1).GetValueOrDefault();
                        ParametersGroup.Add(new CheckableListItemWrapper(floatingSlidersInSelectionAction.First()) { IsSelected = zWaveActionThermostat.Temperature != null });
                        break;
                }
            }
            else
            {
                ParametersGroup = new List<CheckableListItemWrapper>(
                    allParamsOfChoosenDevice
                    .Select(item => new CheckableListItemWrapper(item)));
            }

            // Keeps the save button in step with the selection for the lifetime of these wrappers.
            foreach (var item in ParametersGroup)
            {
                item.PropertyChanged += ParamSelectionChanged;
            }
        }

        private void ParamSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(CheckableListItemWrapper.IsSelected)) return;
            CanSaveAction = ParametersGroup.Any(el => el.IsSelected);
        }

        public void Initialize(SmartHomeActionObservable actionObservable, bool addingNew = true)
        {
            // A new action starts from none, so Prepare offers every visible parameter.
            _smartHomeAction = addingNew ? null : actionObservable;

            if (!addingNew)
                AddButtonText = Resource.Save;
        }

        public async void AddCommand()
        {
            // Builds a fresh action from the device rather than changing the one passed to
            // Initialize. Every wrapper is applied, selected or not.
            var actionObservable = SmartHomeObservableFactory.GetActionObservable(_smartDeviceViewModel.SmartDevice);
            foreach (var item in ParametersGroup)
            {
                SetProperties(item, actionObservable);
            }
            
            actionObservable.Name = _smartHomeService.GetActionText(actionObservable.Action);
            
            await CloseCommand(actionObservable);
        }

        private void SetProperties(CheckableListItemWrapper listItem, SmartHomeActionObservable actionObservable)
        {
            if (actionObservable.Action is ZWaveActionMultiswitch multiswitch)
            {
                switch (listItem.ListItem)
                {
                    case SliderListItemModel sliderListItem:
                        {
                            // An unselected parameter is written as null, marking the property as
                            // not set in the action.
                            multiswitch.LevelPercent = listItem.IsSelected ? (int?)sliderListItem.Value : null;
                            break;
                        }

                    case CheckableListItemModel checkableListItem:
                        {
                            multiswitch.TurnOn = listItem.IsSelected ? (bool?)checkableListItem.Checked : null;
                            break;
                        }
                }
            }
            else if (actionObservable.Action is ZWaveActionThermostat thermostat)
            {
                if (listItem.ListItem is SliderFloatingListItemModel sliderListItem)
                {
                    // Converts back to tenths: 21.5 becomes 215. Anything finer is rounded
                    // to the nearest tenth, so 21.57 gives 216.
                    thermostat.Temperature = listItem.IsSelected ? (int?)System.Math.Round(sliderListItem.Value*10) : null;
                }
            }
            else if (actionObservable.Action is ZWaveActionSwitch zwaveSwitch)
            {
                if (listItem.ListItem is CheckableListItemModel checkableListItem)
                    {
                       zwaveSwitch.TurnOn = listItem.IsSelected ? (bool?)checkableListItem.Checked : null;
                    }
            }
        }
    }
}
