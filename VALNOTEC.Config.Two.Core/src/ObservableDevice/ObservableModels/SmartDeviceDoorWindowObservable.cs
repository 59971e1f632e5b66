using Application.Core.Domain.SmartDevices;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Door or window sensor. It adds basic and alarm state, copied from the device once at
    /// construction.
    /// </summary>
    public class SmartDeviceDoorWindowObservable : SmartDeviceObservable, ISmartDeviceBasic, ISmartDeviceAlarm
    {
        private int _basicState;
        private int _alarmState;

        public int BasicState
        {
            get => _basicState;
            set => SetProperty(ref _basicState, value);
        }

        public int AlarmState
        {
            get => _alarmState;
            set => SetProperty(ref _alarmState, value);
        }

        /// <summary>
        /// Later changes on the device are not reflected here. Only these setters update the
        /// values.
        /// </summary>
        public SmartDeviceDoorWindowObservable(SmartDeviceDoorWindow device) : base(device)
        {
            BasicState = device.BasicState;
            AlarmState = device.AlarmState;
        }
    }
}
