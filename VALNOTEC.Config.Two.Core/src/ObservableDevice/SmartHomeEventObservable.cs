using Application.Core.Domain.SmartDevices;
using Application.Core.Jallanor.Domain.Events;
using VALNOTEC.Config.Two.Core.Models;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice
{
    /// <summary>
    /// List item pairing a smart device with one event. Both start null, and the setters raise a
    /// change notification only when the value actually changes.
    /// </summary>
    public class SmartHomeEventObservable : MvxNotifyPropertyChanged, IListItem
    {
        private ISmartDevice _smartDevice;
        public ISmartDevice SmartDevice
        {
            get
            {
                return this._smartDevice;
            }
            set
            {
                this.SetProperty(ref this._smartDevice, value);
            }
        }

        private JallanorEvent _event;
        public JallanorEvent Event
        {
            get
            {
                return this._event;
            }
            set
            {
                this.SetProperty(ref this._event, value);
            }
        }

        public string IconResourceName => "CalendarText";
    }
}
