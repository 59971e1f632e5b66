using Application.Core.Domain.SmartDevices;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Jallanor.Domain.Events;
using Application.Core.Jallanor.Domain.Events.Types.Zw;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Observable wrapper for a thermostat. It mirrors the device's temperatures and power level
    /// and builds the automation triggers this device type offers.
    /// </summary>
    public class SmartDeviceThermostatObservable : SmartDeviceObservable
    {
        private double _temperatureCurrent = 0;
        public double TemperatureCurrent
        {
            get => _temperatureCurrent;
            set => SetProperty(ref _temperatureCurrent, value);
        }

        private double _temperatureSet = 0;
        public double TemperatureSet
        {
            get => _temperatureSet;
            set => SetProperty(ref _temperatureSet, value);
        }

        private int _powerLevel = 0;
        public int PowerLevel
        {
            get => _powerLevel;
            set => SetProperty(ref _powerLevel, value);
        }

        /// <summary>
        /// Live values are copied before the triggers are built. The trigger sliders read their
        /// range from the device, not from these properties.
        /// </summary>
        public SmartDeviceThermostatObservable(SmartDeviceThermostat device) : base(device)
        {
            TemperatureCurrent = device.TemperatureCurrent;
            TemperatureSet = device.TemperatureSet;
            PowerLevel = device.PowerLevel;

            CreateDeviceTriggers(device);
        }

        #region device triggers

        /// <summary>
        /// Create all new available SmartHomeTrigger objects, specific to this device.
        /// </summary>
        /// <param name="device">Device instance used to extract information.</param>
        private void CreateDeviceTriggers(SmartDevice device)
        {
            // The constructor only ever passes a SmartDeviceThermostat, so this cast yields the
            // thermostat that TemperatureMin and TemperatureMax are read from.
            SmartDeviceThermostat thermostat = device as SmartDeviceThermostat;

            // Ids are handed out in declaration order (setpoint 0, temperature 1, battery 2, mode
            // 3), which matches the order of the Triggers list below.
            int id = 0;
            #region local variables

            SetpointEvent setpointEvent = new SetpointEvent(device.Node);
            TemperatureEvent temperatureEvent = new TemperatureEvent(device.Node);
            BatteryLevelEvent batteryLevelEvent = new BatteryLevelEvent(device.Node);
            ThermostatModeEvent thermostatMode = new ThermostatModeEvent(device.Node);

            // The range starts at the full device span (LowerValue = Min, Value = Max), so the
            // initial condition matches any setpoint.
            RangeSliderFloatingListItemModel setpointListItemModel = new RangeSliderFloatingListItemModel()
            {
                Id = id++,
                Min = thermostat.TemperatureMin,
                Max = thermostat.TemperatureMax,
                Value = thermostat.TemperatureMax,
                LowerValue = thermostat.TemperatureMin,
                Text = Resource.ThermostatSetTemperatureChanged,
                Sufix = Resource.UnitCelsiusSufix,
                TickFrequency = 0.5f,
                SmallChange = 1,
                LargeChange = 5,
                Decimals = 1
            };

            RangeSliderFloatingListItemModel temperatureListItemModel = new RangeSliderFloatingListItemModel()
            {
                Id = id++,
                Min = thermostat.TemperatureMin,
                Max = thermostat.TemperatureMax,
                Value = thermostat.TemperatureMax,
                LowerValue = thermostat.TemperatureMin,
                Text = Resource.ThermostatCurrentTemperatureChanged,
                Sufix = Resource.UnitCelsiusSufix,
                TickFrequency = 0.5f,
                SmallChange = 1,
                LargeChange = 5,
                Decimals = 1
            };

            RangeSliderListItemModel batteryLevelListItemModel = new RangeSliderListItemModel()
            {
                Id = id++,
                Min = 0,
                Max = 100,
                Value = 100,
                LowerValue = 0,
                Text = Resource.BatteryLevel,
                Sufix = Resource.UnitPercentSufix
            };

            ComboBoxListItemModel thermostatModeListItemModel = new ComboBoxListItemModel()
            {
                Id = id++,
                Text = Resource.Mode,
                ComboBoxItems = Enum.GetValues(typeof(ThermostatModeEvent.Mode)).Cast<object>().ToList()
            };
            #endregion local variables

            #region configure controllers

            setpointListItemModel.ChangeStateAction = () =>
            {
                // Events hold tenths of a degree: 21.5 °C becomes 215. The cast truncates toward
                // zero, so 21.57 also becomes 215.
                setpointEvent.LowerValue = (long)(setpointListItemModel.LowerValue * 10);
                setpointEvent.UpperValue = (long)(setpointListItemModel.Value * 10);
            };
            temperatureListItemModel.ChangeStateAction = () =>
            {
                temperatureEvent.LowerValue = (long)(temperatureListItemModel.LowerValue * 10);
                temperatureEvent.UpperValue = (long)(temperatureListItemModel.Value * 10);
            };
            batteryLevelListItemModel.ChangeStateAction = () =>
            {
                // The battery level goes through unscaled as a 0–100 percentage.
                batteryLevelEvent.LowerValue = batteryLevelListItemModel.LowerValue;
                batteryLevelEvent.UpperValue = batteryLevelListItemModel.Value;
            };
            thermostatModeListItemModel.ChangeStateAction = () => thermostatMode.Value = (int)thermostatModeListItemModel.SelectedItem;
            #endregion configure controllers

            // Order here must stay in step with the ids assigned above.
            Triggers = new List<SmartHomeTriggerObservable>
            {
                SmartHomeObservableFactory.GetTriggerObservable(setpointEvent, this, setpointListItemModel),
                SmartHomeObservableFactory.GetTriggerObservable(temperatureEvent, this, temperatureListItemModel),
                SmartHomeObservableFactory.GetTriggerObservable(batteryLevelEvent, this, batteryLevelListItemModel),
                SmartHomeObservableFactory.GetTriggerObservable(thermostatMode, this, thermostatModeListItemModel)
            };
        }

        #endregion device triggers

        #region ICloneable Members

        /// <summary>
        /// Triggers are rebuilt from the base device with fresh full-range sliders. Only the two
        /// temperatures are carried over from this instance; PowerLevel comes from the base device
        /// again.
        /// </summary>
        public override object Clone() => new SmartDeviceThermostatObservable(BaseDevice as SmartDeviceThermostat)
        {
            TemperatureSet = TemperatureSet,
            TemperatureCurrent = TemperatureCurrent,
        };

        #endregion ICloneable Members
    }
}
