using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.DataContext;
using Application.Core.Services;
using Application.Core.MvvmApp.Models.ListModels;
using MvvmCross.ViewModels;
using Application.Core.Utils;
using Application.Core.Resources;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Shows the violation and tamper state of a door/window sensor as read-only labels, so
    /// SaveParameters writes nothing of its own.
    /// </summary>
    public class SmartDeviceDoorWindowViewModel : SmartDeviceViewModel
    {
		readonly LabelInlineListItemModel _basicState;
		readonly LabelInlineListItemModel _alarmState;

        public SmartDeviceDoorWindowViewModel(IDataContext context, ISmartDeviceService smartDeviceService,
            IAppConfigurationService appConfigurationService)
            : base(context, smartDeviceService, appConfigurationService)
        {
            // This header and text show only until UpdateViewWith sets them from the device.
            _basicState = new LabelInlineListItemModel() //DoorWondow 
            {
                Header = Resource.Violation,
                Text = Resource.Yes

            };
            _alarmState = new LabelInlineListItemModel() //DoorWondow 
            {
                Header = Resource.Alarm,
                Text = Resource.Tamper

            };

            InitializeGroups();
            AddActions();
        }

        void InitializeGroups()
        {
            StatusOptionsGroup.Items.Add(_basicState);
            StatusOptionsGroup.Items.Add(_alarmState);        }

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
            // Any other observable type gets only the base update and keeps the current label
            // texts.
            if (smartDevice is SmartDeviceDoorWindowObservable == false)
            {
                return;
            }
            // Zero reads as no violation or alarm off. Any other value reads as violation or
            // tamper.
            _basicState.Text = ((SmartDeviceDoorWindowObservable)smartDevice).BasicState == 0 ? Resource.No1 : Resource.Yes;
            _alarmState.Text = ((SmartDeviceDoorWindowObservable)smartDevice).AlarmState == 0 ? Resource.Off : Resource.Tamper;
        }

        protected override void SaveParameters()
        {
            base.SaveParameters();
        }
        
               
    }
}
