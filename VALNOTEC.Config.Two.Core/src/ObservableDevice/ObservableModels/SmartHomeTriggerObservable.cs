using System;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.ListModels.Wrappers;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Jallanor.Domain.Events.Types.Zw;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// One trigger row: the list item the user edits plus the event it maps to. Texts come from
    /// supplied functions.
    /// </summary>
    public class SmartHomeTriggerObservable : MvxNotifyPropertyChanged
    {
        private CheckableListItemWrapper _listItemModel;
        private ZwEvent _zwEvent;

        public CheckableListItemWrapper ListItemModel
        {
            get => _listItemModel;
            set => SetProperty(ref _listItemModel, value);
        }

        public ZwEvent ZwEvent
        {
            get => _zwEvent;
            set => SetProperty(ref _zwEvent, value);
        }
        public Func<string> TextFunc { get; set; }
        public Func<string> DetailTextFunc { get; set; }
        public SmartDeviceObservable ConnectedDevice { get; set; }

        /// <summary>
        /// These are placeholder texts shown until TextFunc or DetailTextFunc is assigned.
        /// </summary>
        public string Text => TextFunc != null ? TextFunc.Invoke() : "Header";
        public string DetailText => DetailTextFunc != null ? DetailTextFunc.Invoke() : "Detail";
        

        /// <summary>
        /// Copies an event's values into the row's editor. Which fields are read depends on the
        /// list item's model type.
        /// </summary>
        public void SyncModelToEvent(ZwEvent other)
        {
            var model = ListItemModel.ListItem;

            // For range slider models, other must implement IJallanorRangeEvent, because @event is read
            // without a null check.
            var @event = other as IJallanorRangeEvent;
            if (model is RangeSliderListItemModel rangeModel)
            {
                rangeModel.Value = @event.UpperValue;
                rangeModel.LowerValue = @event.LowerValue;
            }

            if (model is RangeSliderFloatingListItemModel rangeModelFloating)
            {
                // The floating slider shows tenths, so a stored 215 appears as 21.5.
                rangeModelFloating.Value = @event.UpperValue * 0.1;
                rangeModelFloating.LowerValue = @event.LowerValue * 0.1;
            }

            var eventEq = other as IJallanorEqualEvent;
            var eventMs = other as MultiswitchEvent;
            // The value comes from an equality event, else a multiswitch event, else 0.
            int number = eventEq?.Value ?? eventMs?.Value ?? 0;
            if (model is CheckableListItemModel modelCheck)
            {
                // Any nonzero value counts as checked, e.g. the 255 the dimmer switch writes.
                modelCheck.Checked = number == 0 ? false : true;
            }

            if (model is ComboBoxListItemModel modelCombo)
            {
                // The number is read directly as a thermostat mode.
                modelCombo.SelectedItem = (ThermostatModeEvent.Mode)number;
            }
        }
    }
}
