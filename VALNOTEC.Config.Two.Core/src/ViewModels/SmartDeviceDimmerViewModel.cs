using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.DataContext;
using Application.Core.Services;
using Application.Core.MvvmApp.Models.ListModels;
using MvvmCross.ViewModels;
using Application.Core.Utils;
using Application.Core.Resources;
using Application.Core.MvvmApp.Validations;
using Application.Core.Domain.SmartDevices;
using MvvmCross;
using MvvmCross.Logging;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Edits the on/off state, the level and, where the device supports it, the change time of a
    /// dimmer. SaveParameters writes the values back.
    /// </summary>
    public class SmartDeviceDimmerViewModel : SmartDeviceViewModel
    {

		readonly CheckableListItemModel _basicState;
        readonly SliderListItemModel _dimmerLevel;
        readonly SliderListItemModel _dimmerChangeTime;

        public SmartDeviceDimmerViewModel(IDataContext context, ISmartDeviceService smartDeviceService,
            IAppConfigurationService appConfigurationService)
            : base(context, smartDeviceService, appConfigurationService)
        {
			_basicState = new CheckableListItemModel()
            {
                Text = Resource.DimmerLight
            };

            // The level is a percentage from 1 to 99. The slider never offers 0, so "off" comes
            // only from the on/off switch.
            _dimmerLevel = new SliderListItemModel()
            {
                Text = Resource.DimmerLevel,
                Min = 1,
                Max = 99,
                SmallChange = 1,
                LargeChange = 10,
                Sufix = Resource.UnitPercentSufix
            };

            _dimmerChangeTime = new SliderListItemModel()
            {
                Text = Resource.ChangeTime,
                Min = 0,
                Max = 255,
                SmallChange = 1,
                LargeChange = 10
            };
                

            InitializeGroups();
            AddActions();
        }

        void InitializeGroups()
        {
            ParametersGroup.Items.Add(_basicState);
            ParametersGroup.Items.Add(_dimmerLevel);
            ParametersGroup.Items.Add(_dimmerChangeTime);
        }

        void AddActions()
        {

        }
        public override void Initialize(SmartDeviceObservable smartDevice)
        {
           base.Initialize(smartDevice);
           UpdateViewWith(smartDevice);
		}
   
        /// <summary>
        /// Any nonzero BasicState counts as on. The change-time row is hidden first, so a repeated
        /// update for a device without dimmer time never leaves it visible.
        /// </summary>
        protected override void UpdateViewWith(SmartDeviceObservable smartDevice)
        {
            base.UpdateViewWith(smartDevice);
            if (!(smartDevice is SmartDeviceDimmerObservable deviceDimmer))
            {
                return;
            }
            _dimmerLevel.Value = deviceDimmer.DimmerLevel;
            _basicState.Checked = deviceDimmer.BasicState != 0;
            _dimmerChangeTime.IsVisible = false;
            if (SmartDevice.BaseDevice as SmartDeviceDimmer is { IsDimmerTimeAvailable: true })
            {
                _dimmerChangeTime.IsVisible = true;
                _dimmerChangeTime.Value = deviceDimmer.DimmerTime;
            }
        }

        protected override void SaveParameters()
        {
            base.SaveParameters();
            if (!(SmartDevice.BaseDevice is SmartDeviceDimmer device))
            {
                return;
            }

            // On is written as 255 and off as 0, which matches the nonzero test used when reading.
            device.BasicState = _basicState.Checked ? 255 : 0;
            device.DimmerLevel = (int)_dimmerLevel.Value;
            // This is the same check as in UpdateViewWith, so a hidden change-time slider never
            // overwrites the device value.
            if (SmartDevice.BaseDevice as SmartDeviceDimmer is { IsDimmerTimeAvailable: true })
            {
                device.DimmerTime = (int)_dimmerChangeTime.Value;
            }
        }
        
               
    }
}
