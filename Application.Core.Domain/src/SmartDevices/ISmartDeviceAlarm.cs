namespace Application.Core.Domain.SmartDevices
{
    /// <summary>
    /// Smart sensor that reports an alarm state besides its basic state.
    /// </summary>
    public interface ISmartDeviceAlarm
    {
        int AlarmState { get; set; }
    }
}
