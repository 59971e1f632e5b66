using Application.Core.Domain.SmartDevices;
using Application.Core.Models;
using Application.Core.Jallanor.Domain.Actions;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Bindable pairing of a smart device, a display name and the action to run on it. Every setter
    /// raises change notification.
    /// </summary>
    public class SmartHomeActionObservable : MvxNotifyPropertyChanged
    {
        private ISmartDevice _smartDevice;
        private string _name;
        private JallanorAction _action;

        public ISmartDevice SmartDevice
        {
            get => _smartDevice;
            set => SetProperty(ref _smartDevice, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public JallanorAction Action
        {
            get => _action;
            set => SetProperty(ref _action, value);
        }
    }
}
