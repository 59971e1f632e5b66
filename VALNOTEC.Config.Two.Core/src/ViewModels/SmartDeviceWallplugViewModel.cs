using Application.Core.DataContext;
using Application.Core.Domain.SmartDevices;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.Resources;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class SmartDeviceWallplugViewModel : SmartDeviceViewModel
    {
        readonly CheckableListItemModel _basicState;

        public SmartDeviceWallplugViewModel(
            IDataContext context,
            ISmartDeviceService smartDeviceService,
            IAppConfigurationService appConfigurationService)
            : base(context, smartDeviceService, appConfigurationService)
        {
            _basicState = new CheckableListItemModel { Text = Resource.Active };

            InitializeGroups();
            AddActions();
        }

        void InitializeGroups()
        {
            ParametersGroup.Items.Add(_basicState);
        }

        void AddActions()
        {
        }

        public override void Initialize(SmartDeviceObservable smartDevice)
        {
            base.Initialize(smartDevice);
            // noActions is raised while the view is filled from the device, so setting the
            // checkbox here is not taken as a user change.
            noActions = true;
            UpdateViewWith(smartDevice);
            noActions = false;
        }

        protected override void UpdateViewWith(SmartDeviceObservable smartDevice)
        {
            base.UpdateViewWith(smartDevice);

            // For any other device type the checkbox keeps its current state.
            if (!(smartDevice is SmartDeviceWallplugObservable wallplug))
            {
                return;
            }

            noActions = true;
            // Any non-zero BasicState shows as checked, so a stored 1 and a stored 255 both read
            // as on.
            _basicState.Checked = wallplug.BasicState != 0;
            noActions = false;
        }

        protected override void SaveParameters()
        {
            base.SaveParameters();
            
            if (!(SmartDevice.BaseDevice is SmartDeviceWallplug wallplug))
            {
                return;
            }

            // Writes 255 for on and 0 for off, so a device that held 1 is saved back as 255.
            wallplug.BasicState = _basicState.Checked ? 255 : 0;
        }
    }
}
