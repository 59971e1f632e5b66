using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Outputs;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices.Keypads;
using Application.Core.Resources;
using Application.Core.Domain.Partitions;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Dialog listing inputs and outputs with a check mark for membership in CallerPartition. It
    /// closes with the devices left checked.
    /// </summary>
    public class AddDeviceToPartitionViewModel : BaseDialogViewModel<IEnumerable<object>, IEnumerable<object>>
    {
        private IList<ListItemModel> _devicesListGroup;
        private Dictionary<object, CheckableListItemModel> _checkingDevices;
        
        public IList<ListItemModel> DevicesListGroup
        {
            get => _devicesListGroup;
            set => SetProperty(ref _devicesListGroup, value);
        }
        
        public IPartition CallerPartition { get; set; }

        /// <summary>
        /// CallerPartition must be set before Prepare, since its Id is read first. Objects that are
        /// neither IInput nor IOutput get no row.
        /// </summary>
        public override void Prepare(IEnumerable<object> parameter)
        {
            var id = CallerPartition.Id;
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
                    case IInput input:
                    {
                        // KP4WObservable inputs are shown but cannot be toggled, so their existing
                        // membership passes through as it is.
                        if (input is KP4WObservable)
                        {
                            item.IsInactive = item.IsReadOnly = true; 
                        }
                            
                        // A missing partition key counts as unchecked, the same as a stored false.
                        item.Checked = input.Partitions.ContainsKey(id) && input.Partitions[id];
                        // Dictionary.Add throws on a duplicate, so parameter must not hold the
                        // same device twice.
                        _checkingDevices.Add(input, item);
                        break;
                    }
                    case IOutput output:
                    {
                        item.Checked = output.Partitions.ContainsKey(id) && output.Partitions[id];
                        _checkingDevices.Add(output, item);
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
            // Unchecked devices are left out rather than returned as false. The query is lazy, so
            // Checked is read when the result is enumerated.
            var devices = _checkingDevices.Where(kv => kv.Value.Checked).Select(kv => kv.Key);
            await CloseCommand(devices);
        }
    }
}
