using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices.SmartTags;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Dialog for choosing which smart tags and remotes belong to CallerUser. It closes with those
    /// left checked.
    /// </summary>
    public class AddDeviceToUserViewModel : BaseDialogViewModel<IEnumerable<object>, IEnumerable<object>>
    {
        private IList<ListItemModel> _devicesListGroup;
        private Dictionary<object, CheckableListItemModel> _checkingDevices;

        public IList<ListItemModel> DevicesListGroup
        {
            get => _devicesListGroup;
            set => SetProperty(ref _devicesListGroup, value);
        }
        
        public IUser CallerUser { get; set; }
        
        /// <summary>
        /// Only ISmartTag and IRemoteController objects get a row. CallerUser should be set first,
        /// because a null CallerUser marks devices with no user as checked.
        /// </summary>
        public override void Prepare(IEnumerable<object> parameter)
        {
            Title = Resource.DevicesList;
            DevicesListGroup = new List<ListItemModel>();
            _checkingDevices = new Dictionary<object, CheckableListItemModel>();
            
            foreach (var device in parameter)
            {
                var item = new CheckableListItemModel
                {
                    Text = device.ToString()
                };

                switch (device)
                {
                    case ISmartTag tag:
                    {
                        // A device that belongs to another user starts unchecked.
                        item.Checked = tag.User == CallerUser;
                        // Add throws if parameter holds the same device twice.
                        _checkingDevices.Add(tag, item);
                        break;
                    }
                    case IRemoteController controller:
                    {
                        item.Checked = controller.User == CallerUser;
                        _checkingDevices.Add(controller, item);
                        break;
                    }
                    default:
                        continue;
                }
                DevicesListGroup.Add(item);
            }
        }

        public async void AddCommand()
        {
            // The query is lazy, so checked state is read when the result is enumerated, not here.
            var devices = _checkingDevices.Where(kv => kv.Value.Checked).Select(kv => kv.Key);
            await CloseCommand(devices);
        }
    }
}
