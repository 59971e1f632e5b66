using System.Collections.Generic;
using Application.Core.Domain.SmartDevices;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Jallanor.Domain.Events.Types.Zw;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Dimmer device with state, level and fade time. It also builds its own on/off and brightness
    /// triggers.
    /// </summary>
    public class SmartDeviceDimmerObservable : SmartDeviceObservable, ISmartDeviceBasic
    {
        private int _basicState;
        private int _dimmerLevel;
        private int _dimmerTime;

        public int BasicState
        {
            get => _basicState;
            set => SetProperty(ref _basicState, value);
        }

        public int DimmerLevel
        {
            get => _dimmerLevel;
            set => SetProperty(ref _dimmerLevel, value);
        }

        public int DimmerTime
        {
            get => _dimmerTime;
            set => SetProperty(ref _dimmerTime, value);
        }

        public SmartDeviceDimmerObservable(SmartDeviceDimmer device) : base(device)
        {
            BasicState = device.BasicState;
            DimmerLevel = device.DimmerLevel;
            DimmerTime = device.DimmerTime;
            CreateDeviceTriggers(device);
        }

        /// <summary>
        /// Two triggers, each list item writing into its own event through ChangeStateAction. The
        /// ids 0 and 1 follow creation order.
        /// </summary>
        private void CreateDeviceTriggers(SmartDevice device)
        {
            int i = 0;
            var multiswitchEventBasic = new MultiswitchEvent(device.Node) { SwitchMode = true };
            var multiswitchEventRange = new MultiswitchEvent(device.Node) { SwitchMode = false };
            var switchListItemModel = new CheckableListItemModel
            {
                Text = Resource.Active,
                Id = i++
            };

            // Brightness range is 1 to 100 percent and starts out covering the whole range.
            var multiswitchListItemModel = new RangeSliderListItemModel
            {
                Min = 1,
                Max = 100,
                Value = 100,
                LowerValue = 1,
                Text = Resource.BrightnessLevel,
                Sufix = Resource.UnitPercentSufix,
                Id = i++
            };

            switchListItemModel.ChangeStateAction = () =>
            {
                // Checked writes 255 and unchecked writes 0. SyncModelToEvent reads any nonzero
                // value back as checked.
                multiswitchEventBasic.Value = (switchListItemModel.Checked ? 255 : 0);
            };

            multiswitchListItemModel.ChangeStateAction = () =>
            {
                multiswitchEventRange.LowerValue = multiswitchListItemModel.LowerValue;
                multiswitchEventRange.UpperValue = multiswitchListItemModel.Value;
            };

            // This replaces the empty ObservableCollection set in the base constructor with a
            // plain List.
            Triggers = new List<SmartHomeTriggerObservable> {
                SmartHomeObservableFactory.GetTriggerObservable(multiswitchEventBasic, this, switchListItemModel),
                SmartHomeObservableFactory.GetTriggerObservable(multiswitchEventRange, this, multiswitchListItemModel)
            };
        }

        /// <summary>
        /// Rebuilt from BaseDevice so the copy gets its own triggers and events. State, level and
        /// time are then overwritten with this object's current values.
        /// </summary>
        public override object Clone()
        {
            return new SmartDeviceDimmerObservable(BaseDevice as SmartDeviceDimmer)
            {
                DimmerTime = DimmerTime,
                DimmerLevel = DimmerLevel,
                BasicState = BasicState
            };
        }
    }
}
