using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.DataContext;
using Application.Core.Services;
using Application.Core.MvvmApp.Models.ListModels;
using MvvmCross.ViewModels;
using Application.Core.Utils;
using Application.Core.Resources;
using Application.Core.Domain.SmartDevices;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Motion sensor view. Violation can be switched and is written back. Tamper is only shown in
    /// the status group.
    /// </summary>
    public class SmartDevicePIRViewModel : SmartDeviceViewModel
    {
		readonly CheckableListItemModel _basicState;
		readonly LabelInlineListItemModel _alarmState;

        public SmartDevicePIRViewModel(IDataContext context, ISmartDeviceService smartDeviceService,
            IAppConfigurationService appConfigurationService)
            : base(context, smartDeviceService, appConfigurationService)
        {
			_basicState = new CheckableListItemModel()
			{
				Text = Resource.Violation
			};
            _alarmState = new LabelInlineListItemModel //PIR
            {
                Header = Resource.Alarm,
                Text = Resource.Tamper
            };

            InitializeGroups();
            AddActions();
        }

        void InitializeGroups()
        {
            ParametersGroup.Items.Add(_basicState);
            StatusOptionsGroup.Items.Add(_alarmState);
        }

        void AddActions()
        {

        }
        public override void Initialize(SmartDeviceObservable smartDevice)
        {
           base.Initialize(smartDevice);
           UpdateViewWith(smartDevice);
		}
   
        protected override void UpdateViewWith(SmartDeviceObservable smartDevice)
        {
            base.UpdateViewWith(smartDevice);
            if (smartDevice is SmartDevicePIRObservable == false)
            {
                return;
            }
            // Any nonzero BasicState shows as checked. An AlarmState of zero shows Off, and
            // anything else shows Tamper.
            _basicState.Checked = ((SmartDevicePIRObservable)smartDevice).BasicState != 0;
            _alarmState.Text = ((SmartDevicePIRObservable)smartDevice).AlarmState == 0 ? Resource.Off : Resource.Tamper;
        }

        protected override void SaveParameters()
        {
            base.SaveParameters();
            // Other device types are left untouched. Checked is written as 255 and unchecked as 0.
            if (SmartDevice.BaseDevice is SmartDevicePIR == false)
            {
                return;
            }
            ((SmartDevicePIR)SmartDevice.BaseDevice).BasicState = _basicState.Checked ? 255 : 0;
        }
        
               
    }
}
