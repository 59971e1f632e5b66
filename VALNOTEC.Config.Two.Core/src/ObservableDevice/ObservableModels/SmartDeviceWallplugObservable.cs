using Application.Core.Domain.SmartDevices;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Jallanor.Domain.Events.Types.Zw;
using System.Collections.Generic;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Observable wrapper for a wall plug. It exposes its on/off state and builds the switch and
    /// power-consumption triggers.
    /// </summary>
    public class SmartDeviceWallplugObservable : SmartDeviceObservable, ISmartDeviceBasic
    {
        private int _basicState = 0;
        public int BasicState
        {
            get => _basicState;
            set => SetProperty(ref _basicState, value);
        }

        public SmartDeviceWallplugObservable(SmartDeviceWallplug device) : base(device)
        {
            BasicState = device.BasicState;

            CreateDeviceTriggers(device);
        }

        #region device triggers

        /// <summary>
        /// Create all new available SmartHomeTrigger objects, specific to this device.
        /// </summary>
        /// <param name="device">Device instance used to extract information.</param>
        private void CreateDeviceTriggers(SmartDevice device)
        {
            // Ids follow declaration order: switch 0, power 1, matching the Triggers list.
            int id = 0;

            SmartDeviceWallplug wallplug = device as SmartDeviceWallplug;

            #region local variables

            SwitchEvent activeEvent = new SwitchEvent(device.Node);
            PowerLevelEvent powerEvent = new PowerLevelEvent(device.Node);

            CheckableListItemModel activeListItemModel = new CheckableListItemModel()
            {
                Text = Resource.Active,
                Id = id++
            };

            RangeSliderFloatingListItemModel powerListItemModel = new RangeSliderFloatingListItemModel()
            {
                Id = id++,
                Min = wallplug.PowerLevelMin,
                Max = wallplug.PowerLevelMax,
                Value = wallplug.PowerLevelMax,
                LowerValue = wallplug.PowerLevelMin,
                Text = Resource.PowerConsumption,
                Sufix = Resource.UnitWattSufix,
                TickFrequency = 1,
                SmallChange = 1,
                LargeChange = 10,
                Decimals = 0
            };

            #endregion local variables

            #region configure controllers

            // A checked box maps to switch value 255 and an unchecked box to 0.
            activeListItemModel.ChangeStateAction = () => activeEvent.Value = activeListItemModel.Checked ? 255 : 0;
            powerListItemModel.ChangeStateAction = () =>
            {
                // Power is scaled by ten for the event: a 150 W bound becomes 1500. The cast
                // truncates any fraction left after scaling.
                powerEvent.LowerValue = (long)(powerListItemModel.LowerValue * 10);
                powerEvent.UpperValue = (long)(powerListItemModel.Value * 10);
            };

            #endregion configure controllers

            Triggers = new List<SmartHomeTriggerObservable>
            {
                SmartHomeObservableFactory.GetTriggerObservable(activeEvent, this, activeListItemModel),
                SmartHomeObservableFactory.GetTriggerObservable(powerEvent, this, powerListItemModel),
            };
        }

        #endregion device triggers

        #region ICloneable Members

        /// <summary>
        /// Triggers are rebuilt from the base device, so slider settings are not copied; only
        /// BasicState is.
        /// </summary>
        public override object Clone() => new SmartDeviceWallplugObservable(BaseDevice as SmartDeviceWallplug) { BasicState = BasicState };

        #endregion ICloneable Members
    }
}
