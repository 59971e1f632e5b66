using System;
using System.Collections.Generic;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.DataContext;
using Application.Core.Services;
using Application.Core.MvvmApp.Models.ListModels;
using MvvmCross.ViewModels;
using Application.Core.Domain.SmartDevices;
using Application.Core.MvvmApp.Utils;
using Application.Core.Resources;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Edits the set point of a thermostat. Current temperature and battery level are status rows
    /// that appear only when the device reports values for them.
    /// </summary>
    public class SmartDeviceThermostatViewModel : SmartDeviceViewModel
    {
        readonly SliderFloatingListItemModel _temperatureSet;
        readonly LabelInlineListItemModel _temperatureCurrent;
        readonly LabelInlineListItemModel _powerLevel;
        public SmartDeviceThermostatViewModel(IDataContext context, ISmartDeviceService smartDeviceService,
            IAppConfigurationService appConfigurationService)
            : base(context, smartDeviceService, appConfigurationService)
        {
            // These limits hold only until Initialize replaces Min and Max with the device's own
            // range. The ticks are 0.5 degree apart.
            _temperatureSet = new SliderFloatingListItemModel
            {
                Text = Resource.TemperatureSet,
                Sufix = Resource.UnitCelsiusSufix,
                Min = 0,
                Max = 40,
                TickFrequency = 0.5,
                SmallChange = 1,
                LargeChange = 5
            };
            // The unit sits in the header because the text gets either a bare value or a status
            // message.
            _temperatureCurrent = new LabelInlineListItemModel
            {
                Header = $"{Resource.TemperatureCurrent} {Resource.UnitCelsiusSufix}",
                Text = Resource.TemperatureSensorNotPaired
            };
            _powerLevel = new LabelInlineListItemModel
            {
                Header = $"{Resource.BatteryLevel} {Resource.UnitPercentSufix}",
                Text = string.Empty
            };
            InitializeGroups();
            AddActions();
        }

        void AddActions()
        {
        }

        void InitializeGroups()
        {
            ParametersGroup.Items.Add(_temperatureSet);
        }

        public override void Initialize(SmartDeviceObservable smartDevice)
        {
            base.Initialize(smartDevice);
            // The range comes from the device, so the slider covers what that device reports.
            _temperatureSet.Min = (SmartDevice.BaseDevice as SmartDeviceThermostat).TemperatureMin;
            _temperatureSet.Max = (SmartDevice.BaseDevice as SmartDeviceThermostat).TemperatureMax;
            UpdateViewWith(smartDevice);
        }
   
        protected override void UpdateViewWith(SmartDeviceObservable smartDevice)
        {
            base.UpdateViewWith(smartDevice);
            if (smartDevice is SmartDeviceThermostatObservable == false)
            {
                return;
            }
            _temperatureSet.Value = ((SmartDeviceThermostatObservable)smartDevice).TemperatureSet;

            // Readings below 270, other than zero, are shown as unknown state rather than as a number.
            if (((SmartDeviceThermostatObservable)smartDevice).TemperatureCurrent < 270 && ((SmartDeviceThermostatObservable)smartDevice).TemperatureCurrent != 0)
            {
                _temperatureCurrent.Text = Resource.UnknownState.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            else if (((SmartDeviceThermostatObservable)smartDevice).TemperatureCurrent == 0)
            {
                _temperatureCurrent.Text = Resource.TemperatureSensorNotPaired.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            else
            {
                _temperatureCurrent.Text = ((SmartDeviceThermostatObservable)smartDevice).TemperatureCurrent.AsFloatingPoint();
            }

            // A negative reading removes the row. The Contains check stops repeated updates from
            // adding it twice.
            if (((SmartDeviceThermostatObservable)smartDevice).TemperatureCurrent >= 0)
            {
                if (!StatusOptionsGroup.Items.Contains(_temperatureCurrent))
                {
                    StatusOptionsGroup.Items.Add(_temperatureCurrent);
                }
            }
            else
            {
                StatusOptionsGroup.Items.Remove(_temperatureCurrent);
            }
            // The battery row shows only for positive levels. 254 maps to unknown state, 255 to a
            // low-battery warning, and any other value to the plain number. For example, 80 shows
            // as "80" under the percent header.
            if (((SmartDeviceThermostatObservable)smartDevice).PowerLevel > 0)
            {
                _powerLevel.Text = ((SmartDeviceThermostatObservable)smartDevice).PowerLevel switch
                {
                    254 => Resource.UnknownState.ToString(System.Globalization.CultureInfo.CurrentCulture),
                    255 => Resource.LowBatteryLevelWarning.ToString(System.Globalization.CultureInfo.CurrentCulture),
                    _ => $"{((SmartDeviceThermostatObservable)smartDevice).PowerLevel}"
                };
                if (!StatusOptionsGroup.Items.Contains(_powerLevel))
                {
                    StatusOptionsGroup.Items.Add(_powerLevel);
                }
            }
            else
            {
                StatusOptionsGroup.Items.Remove(_powerLevel);
            }
        }

        protected override void SaveParameters()
        {
            base.SaveParameters();
            // Only a thermostat device receives the set point. Other types are left as they are.
            if (SmartDevice.BaseDevice is SmartDeviceThermostat == false)
            {
                return;
            }
            ((SmartDeviceThermostat)SmartDevice.BaseDevice).TemperatureSet =  _temperatureSet.Value;
        }
                
               
    }
}
